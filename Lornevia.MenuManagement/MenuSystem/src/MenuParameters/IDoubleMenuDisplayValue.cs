namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The shown form of a double menu value.
    /// </summary>
    public interface IDoubleMenuDisplayValue : IMenuDisplayValue
    {
    }
}

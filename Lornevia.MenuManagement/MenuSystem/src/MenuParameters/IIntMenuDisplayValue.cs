namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The shown form of a int menu value.
    /// </summary>
    public interface IIntMenuDisplayValue : IMenuDisplayValue
    {
    }
}

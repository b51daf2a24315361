namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A double menu value.
    /// </summary>
    public interface IDoubleMenuValue : IMenuValue<double>
    {
    }
}

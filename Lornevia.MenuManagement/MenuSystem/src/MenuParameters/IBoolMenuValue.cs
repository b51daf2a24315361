namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A bool menu value.
    /// </summary>
    public interface IBoolMenuValue : IMenuValue<bool>
    {
    }
}

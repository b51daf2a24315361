namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The shown form of a bool menu value.
    /// </summary>
    public interface IBoolMenuDisplayValue : IMenuDisplayValue
    {
    }
}

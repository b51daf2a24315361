namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The shown form of a string menu value.
    /// </summary>
    public interface IStringMenuDisplayValue : IMenuDisplayValue
    {
    }
}

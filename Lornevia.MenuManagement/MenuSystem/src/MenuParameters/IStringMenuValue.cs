namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// A string menu value.
    /// </summary>
    public interface IStringMenuValue : IMenuValue<string>
    {
    }
}

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Owner of the display parameter that a menu button shows.
    /// </summary>
    public interface IButtonParameter
    {
        IDisplayButtonParameter Parameter { get; }
    }
}

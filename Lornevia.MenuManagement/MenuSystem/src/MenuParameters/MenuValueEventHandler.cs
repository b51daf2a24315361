namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Raised when a menu value or one of its attributes has changed.
    /// </summary>
    public delegate void MenuValueEventHandler<T>(IMenuValueEvent<T> menuValue);
}

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Raised when the shown text or state of a menu display value has changed.
    /// </summary>
    public delegate void MenuDisplayValueEventHandler(IMenuDisplayValueEvent menuDisplayValue, UpdateSource updateSource);
}

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Where a display value change came from: this menu (Local) or the parameter's source (Remote).
    /// </summary>
    public enum UpdateSource
    {
        Local,
        Remote
    }
}

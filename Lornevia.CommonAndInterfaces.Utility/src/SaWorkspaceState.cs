namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Which workspace view is maximized, as the window manager's WorkspaceState parameter names
    /// the modes.
    /// </summary>
    public enum SaWorkspaceState
    {
        MaximizeNone,
        MaximizeUpperLeft,
        MaximizeUpperRight,
        MaximizeLowerLeft,
        MaximizeLowerRight
    }
}

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Whether a pane sits docked in its container or floats free.
    /// </summary>
    public enum PaneState
    {
        Docked,
        Free
    }
}

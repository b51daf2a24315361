namespace CustomBA.ViewModels
{
    /// <summary>
    /// Where the installer stands: detecting, bundle present or absent, applying an action, or cancelled.
    /// </summary>
    public enum InstallState
    {
        Initializing,
        Present,
        NotPresent,
        Applying,
        Cancelled
    }
}

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// State of the "Auto" attribute of a parameter whose value list may start with an Auto item.
    /// </summary>
    public enum AutoAttribute
    {
        Disabled,
        Off,
        On
    }
}

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Raised when no reply to a set value has arrived in time.
    /// </summary>
    public delegate void ReciveTimeoutEventHandler();
}

namespace Lornevia.StatusAndDebugMessageManagement.StatusMessageEventLogRouter
{
    /// <summary>
    /// The service of the component that routes status messages to the event log.
    /// </summary>
    public interface IStatusMessageEventLogRouter
    {
    }
}

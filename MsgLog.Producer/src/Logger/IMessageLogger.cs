namespace MsgLog.Producer.Logger
{
    /// <summary>
    /// An application's logger to the message log service.
    /// </summary>
    public interface IMessageLogger
    {
    }
}

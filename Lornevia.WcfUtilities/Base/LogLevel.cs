namespace Lornevia.WcfUtilities.Base
{
    /// <summary>
    /// The level of a proxy's log message.
    /// </summary>
    public enum LogLevel
    {
        ERROR = 0
    }
}

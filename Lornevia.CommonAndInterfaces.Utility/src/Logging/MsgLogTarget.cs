/*
 * Routes NLog log events to MsgLog: NLog calls Write for each event, which passes the formatted
 * message and its level to SendMessage, where the level picks one MsgLog method.
 */
using NLog;
using NLog.Targets;

namespace Lornevia.CommonAndInterfaces.Utility.Logging
{
    /// <summary>
    /// The attribute name lets NLog configuration select this target by the type name MsgLog.
    /// </summary>
    [Target("MsgLog")]
    public sealed class MsgLogTarget : TargetWithLayout
    {
        public MsgLogTarget()
        {
            // Host holds localhost unless configuration sets it.
            Host = "localhost";
        }

            public string Host { get; set; }

        protected override void Write(LogEventInfo logEvent)
        {
            string logMessage = logEvent.FormattedMessage;
            LogLevel logLevel = logEvent.Level;
            this.SendMessage(logMessage, logLevel);
        }

        private void SendMessage(string message, LogLevel level)
        {
            // Fatal uses the same error method as Error, Trace becomes a maintenance message, and
            // a level matching no branch writes nothing.
            if (level == LogLevel.Debug)
            {
                MsgLog.LogDebugMessage(message);
            }
            else if (level == LogLevel.Error)
            {
                MsgLog.LogErrorMessage(message);
            }
            else if (level == LogLevel.Fatal)
            {
                MsgLog.LogErrorMessage(message);
            }
            else if (level == LogLevel.Info)
            {
                MsgLog.LogInfoMessage(message);
            }
            else if (level == LogLevel.Trace)
            {
                MsgLog.LogMaintenanceMessage(message);
            }
            else if (level == LogLevel.Warn)
            {
                MsgLog.LogWarningMessage(message);
            }
        }
    }
}

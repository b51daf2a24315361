using System;
using System.Diagnostics;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Logging
{
    /// <summary>
    /// The static logger of the components: posts each message to the core's status-message sink
    /// that Initialize gave it (NLog events come here through MsgLogTarget). Until then, or when no
    /// sink was found, messages go to Trace.
    /// </summary>
    public static class MsgLog
    {
        public const int msgTypeError = (int)MessageType.Error;
        public const int msgTypeOperationalAlarm = (int)MessageType.OperationalAlarm;
        public const int msgTypeWarning = (int)MessageType.Warning;

        /// <summary>
        /// Flag bits of an operational alarm: show it as a message, sound it.
        /// </summary>
        private const int FlagShowMessage = 1;
        private const int FlagAudio = 2;

        private static volatile IStatusMessageSink3 _sink;

        /// <summary>
        /// True once Initialize has found a status-message sink.
        /// </summary>
        public static bool IsOk
        {
            get { return _sink != null; }
        }

        /// <summary>
        /// Takes the sink itself, or a service provider (the integrator) to ask for it. Anything
        /// else leaves MsgLog without a sink.
        /// </summary>
        public static void Initialize(object sink)
        {
            var statusSink = sink as IStatusMessageSink3;
            var provider = sink as IServiceProvider;
            if (statusSink == null && provider != null)
            {
                statusSink = provider.GetService(typeof(IStatusMessageSink3)) as IStatusMessageSink3;
            }
            _sink = statusSink;
        }

        public static void LogDebugMessage(string message, int flags = 0)
        {
            LogMessage(Source, (int)MessageType.Debug, message, flags);
        }

        public static void LogInfoMessage(string message)
        {
            LogMessage(Source, (int)MessageType.Information, message, 0);
        }

        public static void LogWarningMessage(string message)
        {
            LogMessage(Source, (int)MessageType.Warning, message, 0);
        }

        public static void LogErrorMessage(string message)
        {
            LogMessage(Source, (int)MessageType.Error, message, 0);
        }

        public static void LogMaintenanceMessage(string message)
        {
            LogMessage(Source, (int)MessageType.Maintenance, message, 0);
        }

        public static void LogSystemAlarmMessage(string message)
        {
            LogMessage(Source, (int)MessageType.SystemAlarm, message, 0);
        }

        public static void LogInfoMessageByID(string messageId, string message, string additionalInfo)
        {
            LogMessageByID(messageId, Source, (int)MessageType.Information, message, additionalInfo, 0);
        }

        public static void LogWarningMessageByID(string messageId, string message, string additionalInfo)
        {
            LogMessageByID(messageId, Source, (int)MessageType.Warning, message, additionalInfo, 0);
        }

        public static void LogErrorMessageByID(string messageId, string message, string additionalInfo)
        {
            LogMessageByID(messageId, Source, (int)MessageType.Error, message, additionalInfo, 0);
        }

        public static void LogSystemAlarmMessageByID(string messageId, string message, string additionalInfo)
        {
            LogMessageByID(messageId, Source, (int)MessageType.SystemAlarm, message, additionalInfo, 0);
        }

        /// <summary>
        /// showMessage and audio travel to the sink as flag bits 1 and 2.
        /// </summary>
        public static void LogOperationalAlarmMessageByID(string messageId, string message, string additionalInfo, bool showMessage, bool audio)
        {
            int flags = (showMessage ? FlagShowMessage : 0) | (audio ? FlagAudio : 0);
            LogMessageByID(messageId, Source, (int)MessageType.OperationalAlarm, message, additionalInfo, flags);
        }

        /// <summary>
        /// Logs the message with the exception's message appended, and its stack trace when asked.
        /// ImportantWarning is posted as a warning and Critical as an error.
        /// </summary>
        public static void LogExMessage(string message, Exception exception, MessageType type = MessageType.Error, bool includeStackTrace = false)
        {
            string text = message + " " + exception.GetType().Name + ": " + exception.Message;
            if (includeStackTrace)
            {
                text += Environment.NewLine + exception.StackTrace;
            }
            if (type == MessageType.ImportantWarning)
            {
                type = MessageType.Warning;
            }
            else if (type == MessageType.Critical)
            {
                type = MessageType.Error;
            }
            LogMessage(Source, (int)type, text, 0);
        }

        public static void LogMessage(string source, int messageType, string message, int flags)
        {
            var sink = _sink;
            if (sink == null)
            {
                Trace.WriteLine((MessageType)messageType + ": " + message);
                return;
            }
            sink.NotifyNewMessage(message, source, messageType, flags);
        }

        public static void LogMessageByID(string messageId, string source, int messageType, string message, string additionalInfo, int flags)
        {
            var sink = _sink;
            if (sink == null)
            {
                Trace.WriteLine((MessageType)messageType + " " + messageId + ": " + message + additionalInfo);
                return;
            }
            sink.NotifyNewMessageByID(messageId, source, messageType, message, additionalInfo, flags);
        }

        /// <summary>
        /// Messages are posted under the application's name.
        /// </summary>
        private static string Source
        {
            get { return ApplicationProperties.ApplicationName ?? string.Empty; }
        }
    }
}

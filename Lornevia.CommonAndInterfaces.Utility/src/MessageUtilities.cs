namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Message helpers of the operator program; Initialize gives them the core's status message
    /// logger.
    /// </summary>
    public static class MessageUtilities
    {
        private static object _statusMessageLogger;

        public static void Initialize(object statusMessageLogger)
        {
            _statusMessageLogger = statusMessageLogger;
        }
    }
}

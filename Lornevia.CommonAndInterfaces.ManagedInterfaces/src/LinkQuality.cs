namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum LinkQuality
    {
        /// <summary>
        /// FailureCountdown lies between Failure and Success while a broken link is being counted
        /// down.
        /// </summary>
        Unknown = 0,                // Unknown
        FailureCountdown = 1,       // Countdown from Failed
        Failure = 2,                // Connection is broken/gone
        Success = 3                 // Connection is OK
    }
}

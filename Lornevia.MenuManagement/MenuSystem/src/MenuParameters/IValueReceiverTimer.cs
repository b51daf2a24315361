namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Watches for the reply to a set value.
    /// </summary>
    public interface IValueReceiverTimer
    {
        event ReciveTimeoutEventHandler OnReciveTimeout;
        int TimeoutMs { get; set; }
        bool IsTimeout { get; }
        void Start();
        void Stop();
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// A time server that can take its time from a sensor telegram.
    /// </summary>
    public interface ITimeServer2 : ITimeServer
    {
        /// <summary>
        /// Takes the time from the telegram at this subscription path.
        /// </summary>
        void SubscribeTelegram(string subscriptionPath);

        /// <summary>
        /// Stops taking the time from a telegram.
        /// </summary>
        void UnsubscribeTelegram();
    }
}

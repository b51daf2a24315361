namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Sonar processing interface.
    /// </summary>
    public interface ISonarProcessing
    {
        /// <summary>
        /// Init subscription on sonardata from the Rsu.
        /// </summary>
        /// <param name="specification">A string specifying the subscirption information.</param>
        /// <param name="subscriber">The subscribing client.</param>
        /// <returns>A subscription identifier.</returns>
        int SubscribeSonarData(string specification, ISonarDataSubscriber subscriber);

        /// <summary>
        /// Close a subscription.
        /// </summary>
        /// <param name="lCookie">The cookie identifying the subscription.</param>
        /// <returns>True if the request was accepted.</returns>
        bool CloseSonarDataSubscription(int lCookie);

        /// <summary>
        /// Event notication for status changes.
        /// </summary>
        event EventHandler<StatusIntArgs> TransceiverStatusChangedEvent;
    }
}

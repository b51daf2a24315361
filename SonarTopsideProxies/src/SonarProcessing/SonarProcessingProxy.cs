/*
 * Connects a client to the sonar processing service and routes the server's ping notifications
 * back to local code. SubscribeSonarData asks the service for a cookie and, when it is positive,
 * registers the subscriber in the callback under that cookie. Each incoming notification goes to
 * the subscriber registered for its cookie and then also raises the matching callback event,
 * whichever cookie it carries. ConnectToServer must run first, because it creates the callback
 * that subscriptions and event accessors use. Most proxy failures are logged, mark the service
 * faulted and return 0 or false instead of throwing.
 */
using System;
using System.Collections.Generic;

using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.Processing;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Intranet;


namespace SonarTopsideProxies.SonarProcessing
{
    /// <summary>
    /// Event handler data object, for ping started notification call.
    /// </summary>
    public class PingInfoEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the values unchanged; the cookie is the one the server sent with the
        /// notification.
        /// </summary>
        public PingInfoEventArgs(int cookie, PingInfoData pi, ConfigurationData cd)
        {
            Cookie = cookie;
            PingInfo = pi;
            Configuration = cd;
        }
        public int Cookie { get; set; }
        public PingInfoData PingInfo { get; set; }
        public ConfigurationData Configuration { get; set; }
    }

    /// <summary>
    /// Event handler data object, for event notification call.
    /// </summary>
    public class SonarDataEventArgs : EventArgs
    {
        public SonarDataEventArgs(int cookie, SonarDataPackage sd)
        {
            Cookie = cookie;
            SonarData = sd;
        }
        public int Cookie { get; set; }
        public SonarDataPackage SonarData { get; set; }
    }

    /// <summary>
    /// Implements all methods defined in the service interface <see cref="ISonarProcessingService"/>.
    /// This class is intended for use in clients that connects to a WCF service using NetTcpBinding.
    /// </summary>
    [ServiceProxyBehavior]
    public class SonarProcessingProxy : IntranetProxyBase<ISonarProcessingService>
        , ISonarProcessing
    {
        /// <summary>
        /// Replaced on every ConnectToServer, so subscribers and event handlers attached to an
        /// earlier instance stop receiving anything after a reconnect.
        /// </summary>
        private SonarProcessingProxyServiceCallback _callback;

        /// <summary>
        /// Disposes resources created 
        /// </summary>
        public override void Shutdown()
        {
            this.Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            // Created before Initialize so the base class receives the instance that will handle
            // the server's callbacks.
            this._callback = new SonarProcessingProxyServiceCallback();
            this.Initialize(this._callback, baseAddress);
        }
                
        /// <summary>
        /// Function to subscribe to sonar data
        /// </summary>
        /// <param name="specification">Features of the requested data.</param>
        /// <param name="subscriber">An implenation of the ISonarDataSubscriber interface</param>
        /// <returns>A cookie handle for the subscription. Must be saved to be able to unsubscribe.</returns>
        public int SubscribeSonarData(string specification, ISonarDataSubscriber subscriber)
        {
            try
            {
                // A positive value is the subscription cookie; for example, 7 stores the
                // subscriber under key 7, and later notifications with cookie 7 reach it. Zero or
                // a negative value registers nothing locally but is still returned.
                int retVal = this.Service.SubscribeSonarData(specification);

                // With a null subscriber, the server subscription still exists, and its
                // notifications reach only the callback events.
                if ((retVal > 0) && (subscriber != null))
                {
                    this._callback.AddSubscriber(retVal, subscriber);
                }
                return retVal;
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("SubscribeSonarData failed: " + ex.Message, 0);
            }

            // Reached only when the service call or the local registration threw.
            return 0;
        }

        /// <summary>
        /// Handlers are stored on the callback, so adding one before ConnectToServer throws a
        /// NullReferenceException, because the accessor has no try block.
        /// </summary>
        public event EventHandler<StatusIntArgs> TransceiverStatusChangedEvent
        {
            add
            {
                this._callback.TransceiverStatusChangedEvent += value;
            }
            remove
            {
                this._callback.TransceiverStatusChangedEvent -= value;
            }
        }

        /// <summary>
        /// Function to unsubscribe the SonarData
        /// </summary>
        /// <param name="cookie">Cookie handle to identify the correct server callback</param>
        public bool CloseSonarDataSubscription(int cookie)
        {
            try
            {
                // Removing locally first means that even if the service call below throws, no more
                // notifications for this cookie reach the subscriber. A cookie that is not
                // registered is still sent to the server.
                this._callback.RemoveSubscriber(cookie);
                return this.Service.CloseSonarDataSubscription(cookie);
            }
            catch (Exception ex)
            {
                this.SetServiceFaulted();
                this.LogMessage("CloseSonarDataSubscription failed: " + ex.Message, 0);
            }

            return false;
        }

        public SonarProcessingProxyServiceCallback Callback
        {
            get { return this._callback; }
        }
    }

    /// <summary>
    /// Each notification looks up at most one subscriber by cookie, then raises a callback event
    /// whether or not a subscriber was found.
    /// </summary>
    public class SonarProcessingProxyServiceCallback : ServiceCallbackBase, ISonarProcessingServiceClient
    {
        /// <summary>
        /// Every access locks on the list itself, since notifications and add or remove calls
        /// arrive on different threads.
        /// </summary>
        private SortedList<int, ISonarDataSubscriber> _subscriberList = new SortedList<int, ISonarDataSubscriber>();

        // Event types
        public event EventHandler<PingInfoEventArgs> PingStartedEvent;
        public event EventHandler<SonarDataEventArgs> PingDataEvent;
        public event EventHandler<StatusIntArgs> TransceiverStatusChangedEvent;
        public event EventHandler PingFinnishedEvent;

        /// <summary>
        /// Notification for the start of a new ping
        /// </summary>
        public void NotifyPingStarted(int cookie, PingInfoData profileData, ConfigurationData configurationData)
        {
            try
            {
                ISonarDataSubscriber subscriber;
                // An unknown cookie, for example one already closed or one subscribed with a null
                // subscriber, skips the subscriber, but the event below still fires.
                if (TryGetSubscriber(cookie, out subscriber))
                {
                    // Called after TryGetSubscriber has released the lock, so the subscriber may
                    // add or remove subscriptions without blocking on this list.
                    subscriber.NotifyPingStarted(cookie, profileData, configurationData);
                }
                // If the subscriber throws, this event is not raised, and the exception is only
                // logged.
                OnPingStarted(new PingInfoEventArgs(cookie, profileData, configurationData));
            }
            catch (Exception ex)
            {
                this.LogMessage("NotifyPingStarted failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Notification of Sonar data
        /// </summary>
        public void NotifyNewSonarData(int cookie, SonarDataPackage sonarData)
        {
            try
            {
                ISonarDataSubscriber subscriber;
                if (TryGetSubscriber(cookie, out subscriber))
                {
                    subscriber.NotifyNewSonarData(cookie, sonarData);
                }
                OnPingData(new SonarDataEventArgs(cookie, sonarData));
            }
            catch (Exception ex)
            {
                this.LogMessage("NotifyNewSonarData failed: " + ex.Message, 0);
            }
        }

        /// <summary>
        /// Notification of the end of the ping
        /// </summary>
        public void NotifyPingFinnished(int cookie)
        {
            try
            {
                ISonarDataSubscriber subscriber;
                if (TryGetSubscriber(cookie, out subscriber))
                {
                    subscriber.NotifyPingFinnished(cookie);
                }
                // The event carries no cookie, so handlers cannot tell which subscription
                // finished.
                OnPingFinnished();
            }
            catch (Exception ex)
            {
                this.LogMessage("NotifyPingFinnished failed: " + ex.Message, 0);
            }
        }

        private bool TryGetSubscriber(int cookie, out ISonarDataSubscriber subscriber)
        {
            lock (this._subscriberList)
            {
                return this._subscriberList.TryGetValue(cookie, out subscriber);
            }
        }

        internal bool AddSubscriber(int cookie, ISonarDataSubscriber subscriber)
        {
            lock (this._subscriberList)
            {
                // A cookie already in the list makes Add throw ArgumentException;
                // SubscribeSonarData catches it, marks the service faulted and returns 0, although
                // the server subscription was made.
                this._subscriberList.Add(cookie, subscriber);
            }
            // Always true; failures show up only as exceptions.
            return true;
        }

        internal bool RemoveSubscriber(int cookie)
        {
            lock (this._subscriberList)
            {
                // False when the cookie was not registered.
                return this._subscriberList.Remove(cookie);
            }
        }

        public void OnPingStarted(PingInfoEventArgs info)
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            EventHandler<PingInfoEventArgs> tempEvent = PingStartedEvent;
            if (tempEvent != null)
            {
                tempEvent(this, info);
            }
        }

        public void OnPingData(SonarDataEventArgs info)
        {
            EventHandler<SonarDataEventArgs> tempEvent = PingDataEvent;
            if (tempEvent != null)
            {
                tempEvent(this, info);
            }
        }

        public void OnPingFinnished()
        {
            EventHandler tempEvent = PingFinnishedEvent;
            if (tempEvent != null)
            {
                tempEvent(this, new EventArgs());
            }
        }

        public void NotifyNewTransceiverStatus(int status)
        {
            EventHandler<StatusIntArgs> tempEvent = TransceiverStatusChangedEvent;
            if (tempEvent != null)
            {
                // Raised on the thread that delivered the notification, with no try block, so an
                // exception from a handler propagates to that caller.
                tempEvent(this, new StatusIntArgs("TransceiverStatus", 0, status));
            }
        }
    }
}

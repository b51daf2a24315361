using System;
using System.ServiceModel;
using Lornevia.WcfUtilities.Intranet;

namespace Lornevia.WcfUtilities.Base
{
    /// <summary>
    /// Holds the channel of a client proxy to a service of contract T: marks the proxy faulted
    /// and tells its owner when the channel faults or closes.
    /// </summary>
    public abstract class ProxyBase<T> : IServiceProxy where T : class
    {
        /// <summary>
        /// How long closing a channel or factory may take before it is aborted.
        /// </summary>
        private static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds(1);

        private ChannelFactory<T> _factory;
        private T _service;
        private bool _serviceIsFaulted = true;

        public event Action<IServiceProxy> DisconnectedFromServer;

        /// <summary>
        /// The service channel; null before the proxy is initialized.
        /// </summary>
        protected T Service
        {
            get { return _service; }
        }

        public bool ServiceIsFaulted
        {
            get { return _serviceIsFaulted; }
        }

        public abstract void ConnectToServer(string baseAddress);

        public abstract void Shutdown();

        /// <summary>
        /// Opens a channel of the factory and takes it as the service channel.
        /// </summary>
        protected void OpenChannel(ChannelFactory<T> factory)
        {
            _factory = factory;
            _service = factory.CreateChannel();
            var channel = (ICommunicationObject)_service;
            channel.Faulted += ChannelClosedOrFaulted;
            channel.Closed += ChannelClosedOrFaulted;
            channel.Open();
            _serviceIsFaulted = false;
        }

        /// <summary>
        /// Closes the service channel and its factory; aborts a duplex channel, and either when
        /// closing fails.
        /// </summary>
        protected void Terminate()
        {
            var channel = _service as ICommunicationObject;
            _service = null;
            _serviceIsFaulted = true;
            if (channel != null)
            {
                channel.Faulted -= ChannelClosedOrFaulted;
                channel.Closed -= ChannelClosedOrFaulted;
                Close(channel);
            }
            if (_factory != null)
            {
                Close(_factory);
                _factory = null;
            }
        }

        /// <summary>
        /// Marks the service faulted and tells the owner that the proxy is disconnected.
        /// </summary>
        protected void SetServiceFaulted()
        {
            _serviceIsFaulted = true;
            DisconnectedFromServer?.Invoke(this);
        }

        protected void LogMessage(string message)
        {
            LogMessage(message, 0);
        }

        protected void LogMessage(string message, LogLevel level)
        {
            LogMessage(message, (int)level);
        }

        protected void LogMessage(string message, int messageLevel)
        {
            WcfUtilitiesModule.LogDebug(GetType().Name, message, messageLevel);
        }

        /// <summary>
        /// Logs a method call at the verbose level.
        /// </summary>
        protected void LogMethodCallInfo(string message)
        {
            LogMessage(message, 10);
        }

        private void ChannelClosedOrFaulted(object sender, EventArgs e)
        {
            LogMessage(typeof(T).Name + " channel " + ((ICommunicationObject)sender).State, 1);
            SetServiceFaulted();
        }

        private static void Close(ICommunicationObject communicationObject)
        {
            try
            {
                // Mono's duplex channels never finish closing: their Close waits out its timeout
                // and throws, so they are aborted at once.
                if (communicationObject.State == CommunicationState.Faulted || communicationObject is IDuplexContextChannel)
                {
                    communicationObject.Abort();
                }
                else
                {
                    communicationObject.Close(CloseTimeout);
                }
            }
            catch (Exception)
            {
                communicationObject.Abort();
            }
        }
    }
}

/*
 * Gathers per-channel audit collectors into one source. It keeps one AuditChannelCollectorChannel
 * for each opened channel ID, re-raises every channel's ChannelParameterChanged as its own, and
 * raises its own ReadyToLog once every open channel has reported ready. It also subscribes a play
 * state string parameter through a separate ParameterProxySet, which OpenSubscriptions opens and
 * CloseSubscriptions releases. GetChannels pairs the current play state with a snapshot of each
 * channel, in opening order. Channel_ReadyToLog and CloseSubscriptionChannel share the ready
 * bookkeeping, so closing a channel can itself complete the set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.LanguageManagement.LanguageTexts.Properties;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    //---------------------------------------------------------------------------
    public class AuditChannelCollector
    {
        #region private variables

        private ServiceLocator _serviceLocator;

        /// <summary>
        /// Prefix passed to Subscribe for the play state set; each channel object passes the same
        /// value for its own set.
        /// </summary>
        private const string ServerApplicationPrefix = "Local";
        public ParameterProxySet _parameterSet;

        /// <summary>
        /// The channels that raised ReadyToLog; their count is compared with the current channel
        /// count.
        /// </summary>
        private HashSet<object> _channelsReadyToLog = new HashSet<object>();
        /// <summary>
        /// Limits ReadyToLog to one firing while any channels are open; it is set after the event
        /// is raised.
        /// </summary>
        private bool _readyToLogRaised = false;

        #endregion

        #region public events

        public event EventHandler ReadyToLog;

        protected virtual void OnReadyToLog()
        {

            EventHandler eventHandler = ReadyToLog;
            if (null != eventHandler) eventHandler(this, EventArgs.Empty);
        }

        #endregion

        private List<AuditChannelCollectorChannel> _channels = new List<AuditChannelCollectorChannel>();

        private StringParameterProxy _playState = new StringParameterProxy();

        //---------------------------------------------------------------------------
        /// <summary>
        /// Create a new instance of an Audit data collector object
        /// </summary>
        /// <param name="serviceLocator">Service locator object pointer.</param>
        public AuditChannelCollector(ServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        //---------------------------------------------------------------------------
        public void TerminateParameters()
        {
        }

        //---------------------------------------------------------------------------
        /// <summary>
        /// Open the subscription to the play state parameter.
        /// </summary>
        public void OpenSubscriptions()
        {
            // Repeat calls while a set exists do nothing; after CloseSubscriptions nulls the set,
            // the next call builds and subscribes a new one.
            if (_parameterSet == null)
            {
                _parameterSet =
                    new ParameterProxySet((IParameterServerDN)_serviceLocator.LocateService(typeof(IParameterServerDN)));

                // The play state path is the sounder operation control name and the play state
                // name joined by a slash; GetChannels reads its value.
                _parameterSet.Add(_playState.Initialize(EKText.SounderOperationControlString + "/" + SounderOperation.PlayStateString));

                _parameterSet.Subscribe(ServerApplicationPrefix);
            }
        }

        public void CloseSubscriptions()
        {
            // Nothing happens if subscriptions were never opened or are already closed.
            if (_parameterSet != null && _parameterSet.Parameters != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
        }

        public void OpenSubscriptionChannel(string channelID)
        {
            // An ID that is already open is ignored, so no second channel object or duplicate
            // handler subscription is created.
            if(_channels.Find(c => c.ChannelId == channelID) == null)
            {
                AuditChannelCollectorChannel channelCollector = new AuditChannelCollectorChannel(channelID, _serviceLocator);

                channelCollector.ChannelParameterChanged += ChannelParameter_ValueChangeEvent;
                channelCollector.ReadyToLog += Channel_ReadyToLog;

                _channels.Add(channelCollector);
            }
        }

        private void Channel_ReadyToLog(object sender, EventArgs e)
        {
            if (!_readyToLogRaised)
            {
                _channelsReadyToLog.Add(sender);
                // The HashSet counts each channel once, however often it reports. Example: with
                // three open channels, reports from A and B give 2 of 3, and C's report gives 3 >=
                // 3 and raises ReadyToLog once; later reports are ignored.
                if (_channelsReadyToLog.Count >= _channels.Count)
                {
                    OnReadyToLog();
                    _readyToLogRaised = true;
                }
            }
        }

        public void CloseSubscriptionChannel(string channelID)
        {
            AuditChannelCollectorChannel channel = _channels.Find(c => c.ChannelId == channelID);

            if (channel != null)
            {
                // Handlers are detached before the channel's parameters are terminated, so the
                // removed channel no longer reaches this collector or its ready count.
                channel.ChannelParameterChanged -= ChannelParameter_ValueChangeEvent;
                channel.ReadyToLog -= Channel_ReadyToLog;
                channel.TerminateParameters();
                _channels.Remove(channel);
                _channelsReadyToLog.Remove(channel);
            }
            
            // The ready set holds only channels that remain; the raised flag is reset only when
            // no channels remain.
            if (_channels.Count == 0)
            {
                _readyToLogRaised = false;
            }
            else if (!_readyToLogRaised && _channelsReadyToLog.Count >= _channels.Count)
            {
                // Closing a channel that had not yet reported can complete the set. With A and B
                // ready out of A, B and C, closing C leaves 2 of 2 and raises ReadyToLog. An
                // unknown ID skips the removal but still reaches this check.
                OnReadyToLog();
                _readyToLogRaised = true;
            }
        }

        private void ChannelParameter_ValueChangeEvent(object sender, EventArgs args)
        {
            // Forwards the channel's event args unchanged but names this collector, not the
            // channel, as sender.
            InvokeChannelParameterChanged(this, args);
        }

        //---------------------------------------------------------------------------
        #region events

        public event EventHandler ChannelParameterChanged;

        private void InvokeChannelParameterChanged(object invoker, EventArgs e)
        {
            EventHandler handler = ChannelParameterChanged;
            if (handler != null) handler(invoker, e);
        }
        #endregion

        //---------------------------------------------------------------------------
        public ChannelParameterEventArgs GetChannels(bool fromEvent)
        {
            // Snapshots taken for an event carry an empty mode text; otherwise the generic
            // channels text from the language resources is used.
            string tvgMode = fromEvent ? string.Empty : Resources.Channels_Generic;
            ChannelParameterEventArgs eventArgs = new ChannelParameterEventArgs(_playState.GetValue(), tvgMode);

            foreach(AuditChannelCollectorChannel channel in _channels)
            {
                eventArgs.Channels.Add(channel.GetChannel());
            }

            return eventArgs;
        }
    }
}

/*
 * Relays events from one transceiver unit's IOnOffAdapter to a client's callback channel, tagging
 * each with the unit name. Subscribe and Unsubscribe attach or detach six handlers together,
 * guarded by a flag so repeated calls are harmless. Each handler turns adapter data into the
 * contract types and sends it through ServiceBase.RunMethod with a message prefix naming the
 * relay.
 */
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    class TransceiverUnitProxy
    {
        private readonly IOnOffServiceCallback _callback;
        /// <summary>
        /// True while the six handlers are attached; keeps subscribe and unsubscribe idempotent.
        /// </summary>
        private bool _hasSubscribed;
        private TransceiverUnitName _transceiverUnitName;

        /// <summary>
        /// Set once at construction and used both for commands and for event subscription.
        /// </summary>
        public IOnOffAdapter OnOffAdapter { get; private set; }

        internal TransceiverUnitProxy(TransceiverUnitName transceiverUnitName, IOnOffServiceCallback callback, IOnOffAdapter onOffAdapter)
        {
            _transceiverUnitName = transceiverUnitName;
            _callback = callback;
            OnOffAdapter = onOffAdapter;
        }
        internal void SubscribeTransceiverUnitEvents()
        {
            // A second call while subscribed does nothing, so each adapter event reaches the
            // client once per occurrence.
            if (!_hasSubscribed)
            {
                OnOffAdapter.OnBeamformerInfoData += OnOffAdapter_OnBeamformerInfoData;
                OnOffAdapter.OnDebugMessage += OnOffAdapter_OnDebugMessage;
                OnOffAdapter.OnErrorMessage += OnOffAdapter_OnErrorMessage;
                OnOffAdapter.OnIdChanged += OnOffAdapter_OnIdChanged;
                OnOffAdapter.OnLampGroupDefinition += OnOffAdapter_OnLampGroupDefinition;
                OnOffAdapter.OnOnOffStateObjectData += OnOffAdapter_OnOnOffStateObjectData;
                _hasSubscribed = true;
            }
        }

        internal void UnsubscribeTransceiverUnitEvents()
        {
            // Removes the same six method-group handlers; because they belong to this instance,
            // the removals match the earlier additions.
            if (_hasSubscribed)
            {
                OnOffAdapter.OnBeamformerInfoData -= OnOffAdapter_OnBeamformerInfoData;
                OnOffAdapter.OnDebugMessage -= OnOffAdapter_OnDebugMessage;
                OnOffAdapter.OnErrorMessage -= OnOffAdapter_OnErrorMessage;
                OnOffAdapter.OnIdChanged -= OnOffAdapter_OnIdChanged;
                OnOffAdapter.OnLampGroupDefinition -= OnOffAdapter_OnLampGroupDefinition;
                OnOffAdapter.OnOnOffStateObjectData -= OnOffAdapter_OnOnOffStateObjectData;
                _hasSubscribed = false;
            }
        }

        private void OnOffAdapter_OnOnOffStateObjectData(TruState onOffStateDataEventArgs)
        {
            // The state object is forwarded unchanged, together with the unit name.
            ServiceBase.RunMethod(() =>
            {
                _callback.NotifyTransceiverUnitStateChanged(_transceiverUnitName, onOffStateDataEventArgs);
            }, "NotifyTransceiverUnitStateChanged failed: ");
        }

        private void OnOffAdapter_OnLampGroupDefinition(List<ILampGroupDefinition> lampGroupDefinitions)
        {
            // Capacities are preset from the source counts. Two groups with three and zero
            // tooltips become two LampGroupInfo entries whose arrays hold three and zero items.
            var groupDefinitions = new List<LampGroupInfo>(lampGroupDefinitions.Count);
            foreach (var definition in lampGroupDefinitions)
            {
                var lampInfo = new List<LampToolTipValues>(definition.LampToolTips.Count);
                // Only the off and on texts of each tooltip are copied.
                lampInfo.AddRange(definition.LampToolTips.Select(toolTips => new LampToolTipValues { OffText = toolTips.OffText, OnText = toolTips.OnText }));
                groupDefinitions.Add(new LampGroupInfo { GroupName = definition.GroupName, NumberOfLamps = definition.NumberOfLamps, LampToolTips = lampInfo.ToArray() });
            }
            // The conversion above runs outside RunMethod, and only the send to the client is
            // wrapped.
            ServiceBase.RunMethod(() =>
            {
                _callback.NotifyTransceiverUnitLampsDefinitionChanged(_transceiverUnitName, groupDefinitions.ToArray());
            }, "NotifyTransceiverUnitLampsDefinitionChanged failed: ");
        }

        /// <summary>
        /// This relay is wrapped in RunMethod like the others.
        /// A missing SubId is sent as -1.
        /// </summary>
        private void OnOffAdapter_OnIdChanged(ITruId truId)
        {
            ServiceBase.RunMethod(() =>
            {
                _callback.NotifyOnIdChanged(_transceiverUnitName,
                    new TransceiverUnitId
                    {
                        MajorId = truId.MajorId,
                        MinorId = truId.MinorId,
                        SubId = truId.SubId.HasValue ? truId.SubId.Value : -1
                    });
            }, "NotifyOnIdChanged failed: ");
        }

        /// <summary>
        /// Error and debug texts are passed through unchanged.
        /// </summary>
        private void OnOffAdapter_OnErrorMessage(string message)
        {
            ServiceBase.RunMethod(() =>
            {
                _callback.NotifyTransceiverUnitErrorMessage(_transceiverUnitName, message);
            }, "NotifyTransceiverUnitErrorMessage failed: ");
        }

        private void OnOffAdapter_OnDebugMessage(string message)
        {
            ServiceBase.RunMethod(() =>
            {
                _callback.NotifyTransceiverUnitDebugMessage(_transceiverUnitName, message);
            }, "NotifyTransceiverUnitDebugMessage failed: ");
        }

        private void OnOffAdapter_OnBeamformerInfoData(IBeamformerInfo beamformerInfo)
        {
            ServiceBase.RunMethod(() =>
            {
                // Only the address and name are copied from the beamformer info.
                var transceiverUnitInfo = new TransceiverUnitInfo
                {
                    IpAddress = beamformerInfo.IpAddress,
                    Name = beamformerInfo.Name
                };
                _callback.NotifyTransceiverUnitInfoDataChanged(_transceiverUnitName, transceiverUnitInfo);
            }, "NotifyTransceiverUnitInfoDataChanged failed: ");
        }

        private static void LogMessage(string message)
        {
        }

    }
}

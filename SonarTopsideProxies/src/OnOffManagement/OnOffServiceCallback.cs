/*
 * Routes notifications from the on/off service to one adapter per transceiver unit, and creates
 * each adapter the first time it is requested. The adapters map is the shared state:
 * GetOnOffAdapter fills it, every Notify method reads it, and Terminate empties it. Each adapter's
 * error event is wired back to OnRunMethodError here, so a failed service call from any adapter
 * surfaces as one event on the callback. A notification for a unit with no adapter yet is dropped.
 */
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiContracts.ApplicationManagement;
using Lornevia.TopsideApiDataTypes.OnOff;
using Lornevia.WcfUtilities.Client;

namespace SonarTopsideProxies.OnOffManagement
{
    class OnOffServiceCallback : ServiceCallbackBase, IOnOffServiceCallback
    {
        /// <summary>
        /// Holds one adapter per unit name. An entry exists only after GetOnOffAdapter was called
        /// for that name, and Terminate removes all entries.
        /// </summary>
        private readonly Dictionary<TransceiverUnitName, TransceiverUnitOnOffAdapter> _transceiverunitOnOffAdapters =
            new Dictionary<TransceiverUnitName, TransceiverUnitOnOffAdapter>();

        /// <summary>
        /// Repeated calls with the same name return the same instance, so the error handler is
        /// attached once per adapter. The adapter captures Service as it is at creation, so
        /// assigning Service later does not reach adapters already made.
        /// </summary>
        public IOnOffAdapter GetOnOffAdapter(TransceiverUnitName transceiverUnitName)
        {
            if (!_transceiverunitOnOffAdapters.ContainsKey(transceiverUnitName))
            {
                var adapter = new TransceiverUnitOnOffAdapter(transceiverUnitName, Service);
                _transceiverunitOnOffAdapters.Add(transceiverUnitName, adapter);
                adapter.OnRunMethodError += TransceiverUnitOnOffAdapterOnOnRunMethodError;
            }

            return _transceiverunitOnOffAdapters[transceiverUnitName];
        }

        #region Interface IOnOffServiceCallback

        internal event OnRunMethodErrorHandler OnRunMethodError;

        /// <summary>
        /// Passes an adapter's failure message on unchanged to the subscribers here; with no
        /// subscriber the message goes nowhere.
        /// </summary>
        internal void TransceiverUnitOnOffAdapterOnOnRunMethodError(string errorMessage)
        {
            if (OnRunMethodError != null)
            {
                OnRunMethodError(errorMessage);
            }
        }

        public IOnOffService Service { get; set; }

        public void NotifyTransceiverUnitStateChanged(TransceiverUnitName transceiverUnitName, TruState onOffStateDataEventArgs)
        {
            TransceiverUnitOnOffAdapter onOffAdapter;
            // TryGetValue leaves onOffAdapter null when the unit has no adapter, and the null
            // check below turns that into a silent drop; the other Notify methods do the same.
            _transceiverunitOnOffAdapters.TryGetValue(transceiverUnitName, out onOffAdapter);
            if (onOffAdapter != null)
            {
                onOffAdapter.FireOnOnOffData(onOffStateDataEventArgs);
            }
        }

        public void NotifyTransceiverUnitInfoDataChanged(TransceiverUnitName transceiverUnitName,
                                                         TransceiverUnitInfo beamformerInfo)
        {
            TransceiverUnitOnOffAdapter onOffAdapter;
            _transceiverunitOnOffAdapters.TryGetValue(transceiverUnitName, out onOffAdapter);
            if (onOffAdapter != null)
            {
                // Only IpAddress and Name are copied into the BeamformerInfo that is passed on.
                onOffAdapter.FireOnBeamformerInfoData(new BeamformerInfo(beamformerInfo.IpAddress, beamformerInfo.Name));
            }
        }

        public void NotifyOnIdChanged(TransceiverUnitName transceiverUnitName, TransceiverUnitId transceiverUnitId)
        {
            int? subId;
            // A negative SubId means no sub id: SubId -1 becomes TruId(major, minor, null), while
            // SubId 0 stays 0.
            if (transceiverUnitId.SubId < 0)
            {
                subId = null;
            }
            else
            {
                subId = transceiverUnitId.SubId;
            }
            TransceiverUnitOnOffAdapter onOffAdapter;
            _transceiverunitOnOffAdapters.TryGetValue(transceiverUnitName, out onOffAdapter);

            if (onOffAdapter != null)
            {
                onOffAdapter.FireOnIdChanged(new TruId(transceiverUnitId.MajorId, transceiverUnitId.MinorId, subId));
            }
        }

        public void NotifyTransceiverUnitDebugMessage(TransceiverUnitName transceiverUnitName, string message)
        {
            TransceiverUnitOnOffAdapter onOffAdapter;
            _transceiverunitOnOffAdapters.TryGetValue(transceiverUnitName, out onOffAdapter);
            if (onOffAdapter != null)
            {
                onOffAdapter.FireOnDebugMessage(message);
            }
        }

        public void NotifyTransceiverUnitErrorMessage(TransceiverUnitName transceiverUnitName, string message)
        {
            TransceiverUnitOnOffAdapter onOffAdapter;
            _transceiverunitOnOffAdapters.TryGetValue(transceiverUnitName, out onOffAdapter);
            if (onOffAdapter != null)
            {
                onOffAdapter.FireOnErrorMessage(message);
            }
        }

        public void NotifyTransceiverUnitLampsDefinitionChanged(TransceiverUnitName transceiverUnitName, LampGroupInfo[] stateLampsDefinitions)
        {
            // The conversion runs before the adapter lookup, so it happens even when the result is
            // then discarded. A null array throws at Length.
            var definitions = new List<ILampGroupDefinition>(stateLampsDefinitions.Length);
            foreach (var lampGroupInfo in stateLampsDefinitions)
            {
                var lampGroupDefinition = new LampGroupDefinition(lampGroupInfo.GroupName, lampGroupInfo.NumberOfLamps, null);  
                
                definitions.Add(lampGroupDefinition);
                // Each tooltip is copied as an (OffText, OnText) pair into a new list, which is
                // then assigned to the group definition.
                var lampToolTips = new List<LampToolTip>(lampGroupInfo.LampToolTips.Length);
                foreach (var value in lampGroupInfo.LampToolTips)
                {
                    lampToolTips.Add(new LampToolTip( value.OffText,value.OnText));
                }
                lampGroupDefinition.LampToolTips = lampToolTips;

            }
            TransceiverUnitOnOffAdapter onOffAdapter;
            _transceiverunitOnOffAdapters.TryGetValue(transceiverUnitName, out onOffAdapter);
            if (onOffAdapter != null)
            {
                onOffAdapter.FireOnStateLampsDefinition(definitions);
            }
        }

        /// <summary>
        /// Detaches the error handler before clearing, so adapters handed out earlier no longer
        /// feed this callback or receive notifications. A later GetOnOffAdapter call builds fresh
        /// adapters.
        /// </summary>
        public void Terminate()
        {
            foreach (var item in _transceiverunitOnOffAdapters)
            {
                item.Value.OnRunMethodError -= TransceiverUnitOnOffAdapterOnOnRunMethodError;
            }
            _transceiverunitOnOffAdapters.Clear();
        }

        #endregion
    }
}

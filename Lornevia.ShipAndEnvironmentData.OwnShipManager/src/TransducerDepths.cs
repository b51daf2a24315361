/*
 * Works out how deep each transceiver channel's transducer sits below the water surface.
 * TransducerDepths subscribes to the transceiver manager's Channels parameter and, on each
 * non-null change, rebuilds a list of TransducerChannel objects. The rebuild pairs each channel
 * with the configured transducer of the same serial number and name, or with none. Drop keel
 * updates push new Z offsets into those transducers. GetTransducerDepthBelowSurface gathers motion
 * sensor offsets, ping attitude, water level and drop keel for one time, and
 * TransducerChannel.CalculateTransducerDepth combines them according to orientation and mounting.
 * Until the list is first built, depth lookups return 0.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.GeographicalHelpers;
using Lornevia.TopsideApiInterfaces.OwnShip;
using IParameterProviderDN = Lornevia.CommonAndInterfaces.InteropInterfaces.IParameterProviderDN;
using IParameterServerDN = Lornevia.CommonAndInterfaces.InteropInterfaces.IParameterServerDN;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Logic of Drop Keel offset calculation is in here
    /// </summary>
    internal class TransducerDepths : IDataSourceObserver, ITransducerDepths
    {

        /// <summary>
        /// Null until the first channel parameter change or GetTransducer call, and replaced as a
        /// whole on each rebuild; lookups use ?. so a null list yields 0 depth or a null
        /// transducer.
        /// </summary>
        private List<TransducerChannel> _listOfChannels;
        private CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager _transceiverManager;
        private IOwnShipManagerM _ownShipManagerManaged;
        private IOwnShipManager _ownShipManager;
        private IOwnShipConfiguration _ownShipManagerConfiguration;
        private IServiceProvider _integrator;
        /// <summary>
        /// Prefix passed to Subscribe in AcquireServices; NotifyActiveSourceChanged replaces it.
        /// </summary>
        private string _serverApplicationPrefix = "Local";

        //Parameter which is coming from Transceiver Management Server's Channels group.
        private readonly ParameterProxy _channelParameter = new ParameterProxy();
        
        /// <summary>
        /// Created once; the null check keeps a repeated AcquireServices from subscribing and
        /// attaching the handler a second time.
        /// </summary>
        private ParameterProxySet _channelsParameterSet;

        private IWaterLevel _waterLevel;
        private IDropKeel _dropKeel;
        private IMotionData _motionData;

        public TransducerDepths(IWaterLevel waterLevel, IDropKeel dropKeel, IMotionData motionData)
        {
            _waterLevel = waterLevel;
            _dropKeel = dropKeel;
            _motionData = motionData;
        }

        public void LoadConfiguration(IHierarchicalParameterStg configStg)
        {
        }

        /// <summary>
        /// A null integrator leaves every service unset yet still returns true; services are
        /// resolved with as, so any that are not registered stay null.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            if (integrator != null)
            {
                _integrator = integrator;

                _transceiverManager = integrator.GetService((typeof(CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager))) as CommonAndInterfaces.Interop.TransceiverManagement.ITransceiverManager;
                _ownShipManagerManaged = integrator.GetService(typeof(IOwnShipManagerM)) as IOwnShipManagerM;
                _ownShipManagerConfiguration = integrator.GetService(typeof(IOwnShipConfiguration)) as IOwnShipConfiguration;
                _ownShipManager = integrator.GetService(typeof(IOwnShipManager)) as IOwnShipManager;

                if (_channelsParameterSet == null)
                {
                    _channelsParameterSet = new ParameterProxySet(integrator.GetService((typeof(IParameterServerDN))));
                    // The watched parameter path is EKText.TransceiverMgrString, a slash, then
                    // EKText.ChannelsString.
                    _channelsParameterSet.Add(_channelParameter.Initialize(EKText.TransceiverMgrString + "/" + EKText.ChannelsString));
                    _channelsParameterSet.Subscribe(_serverApplicationPrefix);

                    _channelParameter.ValueChangeEvent += new ValueChangeEventHandler(ChannelParameterValueChangeEvent);
                }
                if (_dropKeel != null)
                {
                    _dropKeel.DropKeelUpdateEvent += DropKeelDropKeelUpdateEvent;
                }

            }
            return true;
        }

        public bool Start()
        {
            return true;   
        }

        public bool Stop()
        {
            return true;
        }

        public bool ReleaseServices()
        {
            if (_channelParameter != null)
            {
                // Removing a newly built delegate still detaches the handler, because delegate
                // equality compares target and method.
                _channelParameter.ValueChangeEvent -= new ValueChangeEventHandler(ChannelParameterValueChangeEvent);
            }
            if (_dropKeel != null)
            {
                _dropKeel.DropKeelUpdateEvent -= DropKeelDropKeelUpdateEvent;
            }
            return true;
        }

        private void ChannelParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The value itself is not read: a null value keeps the current list, anything else
            // rebuilds it from the transceiver manager.
            if (args.parameterValue == null)
            {
                return;
            }
            
            _listOfChannels = UpdateTransducerChannelInfo();
        }

        private void DropKeelDropKeelUpdateEvent(object sender, DepthEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            
            // Drop keel updates arriving before the list is built are not kept, so those
            // transducers only pick up the drop keel from a later update.
            if (_listOfChannels != null)
            {
                foreach (TransducerChannel channel in _listOfChannels)
                {
                    channel.RecalculateTransducerZOffset(e.Depth);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no transceiver manager or the channel enumeration fails, and
        /// callers store that null as the list. A channel is skipped when it is not an IChannel,
        /// when its transducer name comes back null, or when it does not expose IChannelParameters.
        /// </summary>
        internal List<TransducerChannel> UpdateTransducerChannelInfo()
        {
            if (_transceiverManager == null)
            {
                return null;
            }

            object enumList;

            _transceiverManager.EnumChannels(out enumList); //if unsuccessfull (HRESULT) we receive null enumList

            var channelList = new ComEnumUnknown(enumList);

            if (!channelList.IsOK())
            {
                return null;
            }
            var listOfChannels = new List<TransducerChannel>();
            foreach (object item in channelList)
            {
                var channel = item as CommonAndInterfaces.Interop.TransceiverManagement.IChannel;
                if (channel == null)
                {
                    continue;
                }

                var parameterProvider = item as IParameterProviderDN;
                // Default name used when the channel is not a parameter provider; GetParameter_r
                // may overwrite it, and a null result drops the channel below.
                object transducerName = "Transducer";
                int resultCode = 0;

                if (parameterProvider == null)
                {
                    //If there is no proper answer we set a default Transducer name
                }
                else
                {
                    parameterProvider.GetParameter_r(EKText.TransducerNameString, out transducerName, out resultCode);
                }
                if (transducerName == null)
                { 
                    continue;
                }

                var channelParameters = item as IChannelParameters;
                if (channelParameters == null)
                {
                    continue;
                }
                var transducerSerialNumber = channelParameters.TransducerSerialNumber;

                bool foundTrasducer = false;
                // Takes the first configured transducer whose serial number and name both match; a
                // matching name alone is not enough.
                foreach (ITransducer2 transducer in _ownShipManagerManaged.Transducers)
                {
                    if (transducer.SerialNumber == transducerSerialNumber && transducer.Name == (string)transducerName)
                    {
                        foundTrasducer = true;
                        listOfChannels.Add(new TransducerChannel(transducer, channel));
                        break;
                    }
                }

                // Use default transducer when transducer is not configured in OwnShipManager
                if (!foundTrasducer)
                {
                    // A channel without a match keeps a null transducer, which later gives zero
                    // offsets, Vertical orientation and HullMounted mounting.
                    listOfChannels.Add(new TransducerChannel(null, channel));
                }
            }
            return listOfChannels;
        }


        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            _serverApplicationPrefix = bstrServerApplication;
        }

        /// <summary>
        /// Returns 0 when the channel is unknown or the list is not built, the same value as a real
        /// zero depth. Water level, drop keel and ping attitude are all sampled at the same time.
        /// </summary>
        public double GetTransducerDepthBelowSurface(string channelIdLong, ulong time, bool applyHeave)
        {
            double result = 0;
            TransducerChannel channel = _listOfChannels?.Find(c => c.ChannelIdLong == channelIdLong);

            if (channel != null)
            {
                //Get MRU
                var motionXOffset = 0.0;
                var motionYOffset = 0.0;
                var motionZOffset = 0.0;
                // Lever-arm offsets of the motion sensor currently in use; they stay 0 when that
                // source has no configured sensor.
                ConfiguredSensor ownshipMotion = _ownShipManagerConfiguration.GetConfiguredSensor(_motionData.ActualMotionDataSourceUsed);
                if (ownshipMotion != null)
                {
                    motionXOffset = ownshipMotion.XOffset;
                    motionYOffset = ownshipMotion.YOffset;
                    motionZOffset = ownshipMotion.ZOffset;
                }

                SPingInfo pingInfo = new SPingInfo { PingTime = time };
                // Only PingTime is set before the call; roll, pitch, heave and heading are read
                // from the struct afterwards.
                _ownShipManager.GetPingInfo(ref pingInfo);

                result = channel.CalculateTransducerDepth(time, _waterLevel.GetWaterLevelValueByTime(time), _dropKeel.GetDropKeelValueByTime(time), pingInfo.Roll, pingInfo.Pitch, pingInfo.Heave, pingInfo.Heading, motionXOffset, motionYOffset, motionZOffset, _ownShipManagerConfiguration.ApplyInducedHeave, applyHeave);
            }
            return result;
        }

        public ITransducer2 GetTransducer(string channelIdLong)
        {   
            // Builds the list on demand when no channel parameter change has arrived yet; returns
            // null for an unknown channel or for one without a configured transducer.
            if (_listOfChannels == null)
            {  //Dark Room or Replay.
                _listOfChannels = UpdateTransducerChannelInfo();
            }

            TransducerChannel channel = _listOfChannels?.Find(c => c.ChannelIdLong == channelIdLong);
            if (channel == null)
            {
                return null;
            }
            return channel.Transducer;
        }

        public void SetTransducerDepthFromOldReplayFiles(string channelIdLong, double TransducerDepthFromOldReplayFiles)
        {
            // Ignored for an unknown channel; the channel stores the value relative to its
            // transducer's Z offset.
            TransducerChannel channel = _listOfChannels?.Find(c => c.ChannelIdLong == channelIdLong);

            if (channel != null)
            {
                channel.TransducerDepthFromOldReplayFiles = TransducerDepthFromOldReplayFiles;
            }
        }
    }

    /// <summary>
    /// Each channel belongs to one transducer.
    /// </summary>
    internal class TransducerChannel
    {
        /// <summary>
        /// May be null when no configured transducer matched; the properties below then fall back
        /// to zero offsets and default orientation and mounting.
        /// </summary>
        private readonly ITransducer2 _transducer;
        private CommonAndInterfaces.Interop.TransceiverManagement.IChannel _channel;
        private double _transducerDepthFromOldReplayFiles;

        public ITransducer2 Transducer { get { return _transducer; } }

        /// <summary>
        /// Setter only: stores the replay depth minus the installed ZOffset, because
        /// CalculateTransducerDepth adds this term on top of the depth it already derives from
        /// ZOffset. A replay depth of 5.0 with ZOffset 3.0 stores 2.0, and a vertical hull-mounted
        /// channel then yields 3.0 + 2.0 = 5.0 before heave and water level.
        /// </summary>
        public double TransducerDepthFromOldReplayFiles
        {
            set
            {
                if (_transducer != null)
                {
                    _transducerDepthFromOldReplayFiles = value - _transducer.ZOffset;
                }
                else
                {
                    _transducerDepthFromOldReplayFiles = value;
                }
            }
        }

        public string ChannelIdLong 
        {
            get
            {
                // Empty when there is no channel, so such an entry only matches an empty id.
                string channelId = String.Empty;
                if (_channel != null)
                {
                    channelId = _channel.ChannelIdLong;
                }
                return channelId;
            }
        }


        /// <summary>
        /// These offsets include any layback through the WithExtraOffset properties and are 0
        /// without a transducer.
        /// </summary>
        public double ZOffset 
        {
            get
            {
                return _transducer?.ZOffsetWithExtraOffset ?? 0;
            }
        }

        public double XOffset
        {
            get { return _transducer?.XOffsetWithExtraOffset ?? 0; }
        }

        public double YOffset
        {
            get { return _transducer?.YOffsetWithExtraOffset ?? 0; }
        }

        /// <summary>
        /// Falls back to Vertical when there is no transducer or its orientation is empty; Mounting
        /// below falls back to HullMounted the same way.
        /// </summary>
        private string Orientation
        {
            get
            {
                if (_transducer != null && !string.IsNullOrEmpty(_transducer?.Orientation))
                {
                    return _transducer?.Orientation;
                }

                return enumTransducerOrientation.Vertical.ToString();
            }
        }

        private string Mounting
        {
            get
            {
                if (_transducer != null && !string.IsNullOrEmpty(_transducer?.Mounting))
                {
                    return _transducer?.Mounting;
                }
                return enumTransducerMounting.HullMounted.ToString();
            }
        }
        public TransducerChannel(ITransducer2 transducer, CommonAndInterfaces.Interop.TransceiverManagement.IChannel channel)
        {
            _transducer = transducer;
            _channel = channel;

            //We must initiate it, otherwise effect of Layback will be visible only after parameter change.
            if (_transducer != null)
            {
                _transducer.ZOffsetWithExtraOffset = _transducer.ZOffset;
            }
        }

        /// <summary>
        /// A non-vertical orientation applies nothing; vertical applies water level, motion and
        /// transducer offset, plus drop keel only for DropKeel mounting. Towed then overrides to
        /// water level and offset only, using the layback-inclusive Z, and Subsea clears
        /// everything, leaving only the replay term. The replay term is added last in every case.
        /// </summary>
        public double CalculateTransducerDepth(ulong time, double waterLevel, double dropKeel, double motionRoll, double motionPitch, double motionHeave, double motionHeading, double motionXOffset, double motionYOffset, double motionZOffset, bool applyInducedHeave, bool applyHeave)
        {
            double result = 0; // "z" values are measured between transducer working surface and water surface (when positive z is pointing downwards).
            double transducerZOffset = 0.0;

            if (_transducer != null)
            {
                // get tranducer physical depth
                transducerZOffset =_transducer.ZOffset;
            }

            //Sequence: WaterLevel and / or DropKeel, Motion, TransducerDepthForOldReplayFiles
            //1)WaterLevel and DropKeel application.
            bool isWaterLevelApplied;
            bool isMotionApplied;
            bool isTransducerOffsetApplied;
            bool isDropKeelApplied;
            if (Orientation != enumTransducerOrientation.Vertical.ToString())
            {
                isWaterLevelApplied = false;
                isMotionApplied = false;
                isTransducerOffsetApplied = false;
                isDropKeelApplied = false;
            }
            else
            {
                isWaterLevelApplied = true;
                isMotionApplied = true;
                isTransducerOffsetApplied = true;
                isDropKeelApplied = false;
                if (Mounting == enumTransducerMounting.DropKeel.ToString())
                {
                    isDropKeelApplied = true;
                }
            }

            // Applies regardless of orientation, so a towed transducer with a non-vertical
            // orientation still gets water level and offset.
            if (Mounting == enumTransducerMounting.Towed.ToString())
            {
                isWaterLevelApplied = true;
                isDropKeelApplied = false;
                isMotionApplied = false;
                isTransducerOffsetApplied = true;

                if (_transducer != null)
                {
                    // Uses the Z that includes the layback's vertical offset instead of the
                    // installed ZOffset.
                    transducerZOffset = _transducer.ZOffsetWithExtraOffset;
                }

            }
            if (Mounting == enumTransducerMounting.Subsea.ToString())
            {
                isWaterLevelApplied = false;
                isDropKeelApplied = false;
                isMotionApplied = false;
                isTransducerOffsetApplied = false;
            }
            double inducedHeave=  0.0;
            double linearCorrections = 0.0;
            //Transducers can be mounted fix on the ship hull, lowered as keel, towed or combined with DropKeel
            double depthBelowShip = 0;

            // Vertical DropKeel mounting: ZOffset 4.0 plus drop keel 2.5 gives 6.5; with heave
            // 0.3, no induced heave and water level 0.2, the result is 6.5 + 0.3 - 0.2 = 6.6 plus
            // the replay term.
            if (isTransducerOffsetApplied)
            {
                depthBelowShip = transducerZOffset;
            }
            if (isDropKeelApplied)
            {
                depthBelowShip += dropKeel; //Moved depths are coming as positive downwards
            }
            //Must be set for transducer in any stage.
            if (_transducer != null)
            {
                // Towed transducers are skipped so their layback-based Z is not overwritten; for
                // other mountings the stored Z follows depthBelowShip, which is 0 when the
                // transducer offset is not applied.
                if (Mounting != enumTransducerMounting.Towed.ToString())
                {
                    _transducer.ZOffsetWithExtraOffset = depthBelowShip;
                }
            }

            // Heave is added only when the caller asks for it and the mounting allows motion;
            // induced heave uses the layback-inclusive X and Y with depthBelowShip as Z.
            if (applyHeave && isMotionApplied)
            {
                // The induced heave term is computed only when applyInducedHeave is set.
                if (applyInducedHeave)
                {
                    inducedHeave = CalculateInducedHeave(XOffset, YOffset, depthBelowShip, motionRoll, motionPitch, motionHeave, motionHeading, motionXOffset, motionYOffset, motionZOffset);
                }
                linearCorrections = motionHeave + inducedHeave;
            }

            result = depthBelowShip + linearCorrections;

            if (isWaterLevelApplied)
            {
                result -= waterLevel; //waterLevel measurement is positive upwards.
            }

            result += _transducerDepthFromOldReplayFiles;
            return result;
        }
        /// <summary>
        /// Resets the stored Z to the installed ZOffset and adds the drop keel only for DropKeel
        /// mounting, so values from earlier drop keel updates do not accumulate.
        /// </summary>
        public void RecalculateTransducerZOffset(double dropKeelValue)
        {
            if (_transducer != null)
            {
                _transducer.ZOffsetWithExtraOffset = _transducer.ZOffset;
                if (Mounting == enumTransducerMounting.DropKeel.ToString())
                {
                    _transducer.ZOffsetWithExtraOffset = _transducer.ZOffset + dropKeelValue;
                }
            }
        }

        //This is the acoustic offset usually containting the motion induced heave, lever-arm correction and the adjusted focus.
        private double CalculateInducedHeave( double transducerXOffset, double transducerYOffset, double transducerZOffset, double motionRoll, double motionPitch, double motionHeave, double motionHeading, double motionXOffset, double motionYOffset, double motionZOffset)
        {
            // Roll and pitch go through Helper.ToRadians before the sines and cosines, and each
            // term scales one lever-arm difference between transducer and motion sensor. At zero
            // roll and pitch the result is 0. With roll 0 and pitch 10 degrees, a 5.0 X difference
            // and no Y or Z difference give -sin(10°)·5.0 ≈ -0.87.
            double txo = transducerXOffset;
            double tyo = transducerYOffset;
            double tzo = transducerZOffset;
            double omxo = motionXOffset;
            double omyo = motionYOffset;
            double omzo = motionZOffset;
            double roll = motionRoll;
            double pitch = motionPitch;
            double rd = Helper.ToRadians(roll);
            double pd = Helper.ToRadians(pitch);
            double srd = Math.Sin(rd);
            double spd = Math.Sin(pd);
            double crd = Math.Cos(rd);
            double cpd = Math.Cos(pd);
            double dInducedHeave = srd * cpd * (tyo - omyo) - spd * (txo - omxo) - (tzo - omzo) * (1 - (crd * cpd));

            return dInducedHeave;
        }
    
    }
}

/*
 * Gathers roll, pitch, heave and heading from the motion telegram groups in the telegram usage
 * map. It keeps only samples from the configured source, or from the best-priority healthy roll
 * source in Auto mode, and sends every sample through OnMotionDataUpdateEvent. That pipeline
 * optionally rotates the sample by an installation quaternion, replaces heading when it is set
 * manually, and stores non-NaN values in time-indexed histories that GetPingInfo reads back. It
 * then updates the published parameters at throttled rates, forwards heading to DirectionData, and
 * raises MotionDataEvent. AcquireServices must run before Start and before
 * CurrentMotionDataWithTimeStamp, because it provides the time server and the heading
 * subscription. LoadConfiguration sets the source and the recording rate. All times are file-time
 * ticks, where 10000000 ticks is one second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public class MotionData : IMotionData
    {
        /// <summary>
        /// Supplies the motion telegram groups to subscribe to and the roll values that Auto
        /// selection and AvailableMotionDataSources inspect.
        /// </summary>
        private readonly ITelegramUsageMap _telegramUsageMap;
        private readonly DoubleArrayParameter _motionDataParameter = new DoubleArrayParameter();
        /// <summary>
        /// Histories of corrected samples keyed by sample time. They are not readonly because
        /// ResetOnlyMotionValues replaces them with new instances.
        /// </summary>
        private DoubleParameterValueHistory _rollHistory = new DoubleParameterValueHistory(1000);
        private DoubleParameterValueHistory _pitchHistory = new DoubleParameterValueHistory(1000);
        private DoubleParameterValueHistory _heaveHistory = new DoubleParameterValueHistory(1000);
        private DoubleParameterValueHistory _headingHistory = new DoubleParameterValueHistory(1000);
        /// <summary>
        /// Published values. OnMotionDataUpdateEvent updates each one at most once per second of
        /// sample time.
        /// </summary>
        private readonly DoubleParameter _roll = new DoubleParameter();
        private readonly DoubleParameter _pitch = new DoubleParameter();
        private readonly DoubleParameter _heave = new DoubleParameter();
        /// <summary>
        /// Set together with _installation by Mru_InstallationUpdateEvent. _installation is only
        /// read while this flag is true.
        /// </summary>
        private bool _correctionRequired;
        private IQuaternion _installation;
        private bool _isHeadingManual;
        private double _manualHeadingValue;
        /// <summary>
        /// Either "Auto" or a telegram name. CorrectTelegram compares it against incoming telegram
        /// names.
        /// </summary>
        private string _motionDataSource = "Auto";
        private IHierarchicalParameterStg _configurationStorage;
        private readonly GeoObjectsFactory _geoObjectsFactory = new GeoObjectsFactory();
        /// <summary>
        /// Minimum tick gap between updates of the motion array parameter. The default 10000000
        /// gives 1 Hz, and LoadConfiguration can change it.
        /// </summary>
        private double _MRURecordingUpdate = 10000000;
        /// <summary>
        /// Timeout window for CurrentMotionDataWithTimeStamp: roll is decimated to one update per
        /// second, so only roll older than 2 s (20000000 ticks) reports HasTimedOut.
        /// </summary>
        private long MruDataDeltaTime = TimeSpan.FromSeconds(2).Ticks;
        /// <summary>
        /// Assigned only in AcquireServices, and only when it receives a non-null service provider.
        /// </summary>
        private ITimeServer _timeServer;
        private bool _isReplay;

        /// <summary>
        /// Optional. Most uses go through ?., but CurrentMotionDataWithTimeStamp dereferences it
        /// directly.
        /// </summary>
        internal DirectionData DirectionData { get; set; }

        public event EventHandler<MotionDataEventArgs> MotionDataEvent;

        public string ActualMotionDataSourceUsed { get; set; }

        public bool IsReplay
        {
            get
            {
                return _isReplay;
            }
            // Passes the flag on to all four histories, so replay handling stays consistent across
            // roll, pitch, heave and heading.
            set
            {
                _rollHistory.IsReplay = value;
                _pitchHistory.IsReplay = value;
                _heaveHistory.IsReplay = value;
                _headingHistory.IsReplay = value;
                _isReplay = value;
            }
        }

        public MotionData(ITelegramUsageMap telegramUsageMap)
        {
            _telegramUsageMap = telegramUsageMap;
        }


        /// <summary>
        /// Falls back to DummyTimeServer when the provider has no ITimeServer. Each call adds one
        /// more HeadingChanged subscription, and Stop removes one.
        /// </summary>
        public bool AcquireServices(IServiceProvider integrator)
        {
            if (integrator != null)
            {
                _timeServer = integrator.GetService(typeof(ITimeServer)) as ITimeServer;
                if (_timeServer == null)
                {
                    _timeServer = new DummyTimeServer();
                }
            }
            if (DirectionData != null)
            {
                DirectionData.HeadingChanged += DirectionData_HeadingChanged;
            }

            return true;
        }

        public bool Start()
        {
            // Unsubscribes before subscribing, so calling Start again does not attach the handler
            // twice. It also clears motion values and status. Any exception is only logged, and
            // the method still returns true.
            try
            {                
                ResetAndAddMotionEventHandlers();
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(ex.ToString());
            }            
            return true;
        }

        public bool Stop()
        {
            if (DirectionData != null)
            {
                DirectionData.HeadingChanged -= DirectionData_HeadingChanged;
            }
            ResetMotionEventHandlers();            
            return true;
        }


        /// <summary>
        /// Subscribes to every motion group. ActualMotionDataSourceUsed ends up as the last group's
        /// telegram name until CorrectTelegram accepts a telegram.
        /// </summary>
        public void AddMotionEventHandlers()
        {
            foreach (var group in _telegramUsageMap.GetGroups(OwnShipParam.MotionDataString))
            {
                group.OnGroupValueChanged += MotionOnGroupValueChanged;
                ActualMotionDataSourceUsed = group.TelegramName;
            }
        }


        /// <summary>
        /// Removing a delegate that was never added does nothing in C#, so this is harmless on a
        /// first call. It also marks roll, pitch and heave as NoInput and clears the stored values.
        /// </summary>
        public void ResetMotionEventHandlers()
        {
            foreach (var group in _telegramUsageMap.GetGroups(OwnShipParam.MotionDataString))
            {
                group.OnGroupValueChanged -= MotionOnGroupValueChanged;
            }
            ResetMotionValues();
        }

        public void ResetAndAddMotionEventHandlers()
        {
            ResetMotionEventHandlers();
            AddMotionEventHandlers();
        }


        /// <summary>
        /// The array's index order (0 roll, 1 pitch, 2 heave, 3 heading) must match the indexing in
        /// MotionDataParameterParameterValueChanged and OnMotionDataUpdateEvent.
        /// </summary>
        public void AddParametersToOwner(Action<ParameterBase> adder)
        {
            adder(_motionDataParameter.Initialize(OwnShipParam.MotionDataString, "Motion data array, Roll, Pitch, Heave Heading", new[] { 0.0, 0.0, 0.0, 0.0 }));
            adder(_roll.Initialize(OwnShipParam.RollString, "Decimated Roll [deg]", 0.0));
            adder(_pitch.Initialize(OwnShipParam.PitchString, "Pitch [deg]", 0.0));
            adder(_heave.Initialize(OwnShipParam.HeaveString, "Heave [m]", 0.0));
            _motionDataParameter.ParameterValueChanged += MotionDataParameterParameterValueChanged;
            ActualMotionDataSourceUsed = null;
        }

        public string MotionDataSource
        {
            get
            { return _motionDataSource; }

            // Writes the value to storage only after LoadConfiguration has supplied a storage
            // object. Before that, the value is held only in memory.
            set
            {
                _motionDataSource = value;
                if (_configurationStorage != null)
                {
                    _configurationStorage.SetValue("MotionDataSource", _motionDataSource);
                }
            }            
        }

        /// <summary>
        /// Fills roll, pitch and heave for the ping's time from the histories and leaves the ping's
        /// heading untouched.
        /// </summary>
        internal void GetPingInfo(ref SPingInfo pingInfo)
        {
            pingInfo.Roll = _rollHistory.ValueByTime(pingInfo.PingTime);
            pingInfo.Pitch = _pitchHistory.ValueByTime(pingInfo.PingTime);
            pingInfo.Heave = _heaveHistory.ValueByTime(pingInfo.PingTime);
        }

        /// <summary>
        /// A change to the array parameter becomes a motion sample and runs through the same
        /// pipeline as telegram samples.
        /// </summary>
        private void MotionDataParameterParameterValueChanged(DoubleArrayParameter sender, ParameterValueChangedEventArgs<double[]> args)
        {
            OnMotionDataUpdateEvent(this, new MotionDataEventArgs(args.UpdateTime, args.Value[0], args.Value[1], args.Value[2], args.Value[3]));
        }

        /// <summary>
        /// Runs the sample through the pipeline, then writes the raw roll, pitch and heave straight
        /// to the parameters. This skips both the one-second throttle and the installation
        /// correction.
        /// </summary>
        internal void SetMruFromPingInfo(ulong time, double roll, double pitch, double heave, double heading)
        {
            OnMotionDataUpdateEvent(this, new MotionDataEventArgs(time, roll, pitch, heave, heading));

            _roll.TimedUpdate(roll, time);
            _pitch.TimedUpdate(pitch, time);
            _heave.TimedUpdate(heave, time);
        }

        private void MotionOnGroupValueChanged(string groupName, string telegramName, ulong time, Dictionary<string, ITelegramValue> valueList)
        {
            // CorrectTelegram also has side effects: it sets input status and
            // ActualMotionDataSourceUsed, and in Auto mode with no healthy source it resets all
            // values.
            if(CorrectTelegram(telegramName))
            { 
                // NaN marks a field the telegram did not carry. Later steps skip NaN fields when
                // storing history and when correcting.
                double roll = Double.NaN;
	            double pitch = Double.NaN;
	            double heave = Double.NaN;
	            double heading = Double.NaN;

                if (valueList == null)
                {
                    return;
                }
                if (valueList.ContainsKey(OwnShipParam.RollString))
                {
                    // Each value in the list must be an ITelegramValue<double>, because a cast to
                    // another type throws.
                    roll = ((ITelegramValue<double>)valueList[OwnShipParam.RollString]).Value;
                }
                if (valueList.ContainsKey(OwnShipParam.PitchString))
                {
                    pitch = ((ITelegramValue<double>)valueList[OwnShipParam.PitchString]).Value;
                }
                if (valueList.ContainsKey(OwnShipParam.HeaveString))
                {
                    heave = ((ITelegramValue<double>)valueList[OwnShipParam.HeaveString]).Value;
                }
                if (valueList.ContainsKey(OwnShipParam.HeadingString))
                {
                    var headingValue = (ITelegramValue<double>)valueList[OwnShipParam.HeadingString];
                    heading = headingValue.Value;
                    // The telegram heading is handed to DirectionData before the time lookup
                    // below.
                    DirectionData?.BearingOnTelegramValueChanged(headingValue);
                }
                
                // When DirectionData has a heading for this sample time, it replaces the
                // telegram's own heading. If DirectionData is null, the result is null and the
                // telegram heading is kept.
                double? headingTimeValue = DirectionData?.GetHeadingValueByTime(time);

                if (headingTimeValue.HasValue)
                {
                    heading = (double) headingTimeValue;
                }

                OnMotionDataUpdateEvent(this, new MotionDataEventArgs(time, roll, pitch, heave, heading));
            }
        }


        /// <summary>
        /// With a named source, only an exact name match passes. In Auto mode, the accepted
        /// telegram is the one whose roll value is Ok and has the lowest Priority number, and on
        /// ties the first one found wins. Example: A (Ok, priority 2), B (Ok, priority 1) and C
        /// (NoInput, priority 0) gives B. When no roll value is Ok, all values are reset to
        /// NoInput.
        /// </summary>
        private bool CorrectTelegram(string telegramName)
        {
            var correctTelegram = false;
            var autoSelectTelegram = false;

            if (MotionDataSource == telegramName)
            {
                correctTelegram = true;
            }
            else if (MotionDataSource == "Auto")
            {
                autoSelectTelegram = true;
                var usePriority = Int32.MaxValue;
                ITelegramValue usedRollTelegramValue = null;
                foreach (var variable in _telegramUsageMap.GetValues(OwnShipParam.RollString))
                {
                    if (variable.InputStatus == InputStatus.Ok)
                    {
                        autoSelectTelegram = false;
                        if (variable.Priority < usePriority)
                        {
                            usedRollTelegramValue = variable;
                            usePriority = variable.Priority;
                        }
                    }                       
                }
                if (usedRollTelegramValue != null && usedRollTelegramValue.TelegramName == telegramName)
                {
                    correctTelegram = true;
                }
            }
            try
            {
                // Accepting a telegram marks roll, pitch and heave Ok even before any value has
                // been written.
                if (correctTelegram)
                {
                    _roll.SetAttribute(ParamAttributes.InputStatusString, InputStatus.Ok);
                    _pitch.SetAttribute(ParamAttributes.InputStatusString, InputStatus.Ok);
                    _heave.SetAttribute(ParamAttributes.InputStatusString, InputStatus.Ok);
                    ActualMotionDataSourceUsed = telegramName;                    
                }
                if (autoSelectTelegram)
                {
                    ResetMotionValues();
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(ex.ToString());
            }
            return correctTelegram;
        }

        /// <summary>
        /// Clears all motion state when the sample is more than 2 s older than the last published
        /// roll. Example: roll stamp 50000000 and sample time 29000000 gives 49000000 &lt;
        /// 50000000, so the state is reset.
        /// </summary>
        internal void OnMotionDataUpdateEvent(object sender, MotionDataEventArgs eventArgs)
        {
            if (eventArgs.Time + 20000000 < _roll.TimeStamp)
            {
                ResetOnlyMotionValues();                
            }

            // Rotates the (roll, pitch, heading) vector by the installation quaternion only when
            // all three are present. Heave is never corrected.
            if (_correctionRequired && !Double.IsNaN(eventArgs.Roll) && !Double.IsNaN(eventArgs.Pitch) && !Double.IsNaN(eventArgs.Heading))
            {
                var vector = _geoObjectsFactory.CreateNewVector3(eventArgs.Roll, eventArgs.Pitch, eventArgs.Heading);
                vector = _installation.RotateVector(vector, _installation);
                eventArgs.Roll = vector.X;
                eventArgs.Pitch = vector.Y;
                eventArgs.Heading = vector.Z;
            }

            // The manual heading is applied after correction, so it is never rotated.
            if (_isHeadingManual)
            {
                eventArgs.Heading = _manualHeadingValue;
            }

            // NaN fields are left out of the histories, so GetPingInfo only sees received values.
            if (!Double.IsNaN(eventArgs.Roll))
            {
                _rollHistory.AddValue(eventArgs.Roll, eventArgs.Time);
            }
            if (!Double.IsNaN(eventArgs.Pitch))
            {
                _pitchHistory.AddValue(eventArgs.Pitch, eventArgs.Time);
            }
            if (!Double.IsNaN(eventArgs.Heave))
            {
                _heaveHistory.AddValue(eventArgs.Heave, eventArgs.Time);
            }
            if (!Double.IsNaN(eventArgs.Heading))
            {
                _headingHistory.AddValue(eventArgs.Heading, eventArgs.Time);
            }

            // With _MRURecordingUpdate at 0, every sample with a later time updates the array. The
            // array may hold NaN for fields the sample lacked.
            if (eventArgs.Time > _motionDataParameter.TimeStamp + _MRURecordingUpdate)
            {
                _motionDataParameter.TimedUpdate(new[] { eventArgs.Roll, eventArgs.Pitch, eventArgs.Heave, eventArgs.Heading }, eventArgs.Time);
            }            

            // Updates happen only when the sample is more than one second newer than the last
            // update. After a reset the timestamps are 0, so the next sample updates at once.
            if (eventArgs.Time > _roll.TimeStamp + 10000000)
            {
                _roll.TimedUpdate(eventArgs.Roll, eventArgs.Time);
                _roll.SetAttribute(ParamAttributes.InputStatusString, InputStatus.Ok);
            }

            if (eventArgs.Time > _pitch.TimeStamp + 10000000)
            {
                _pitch.TimedUpdate(eventArgs.Pitch, eventArgs.Time);
                _pitch.SetAttribute(ParamAttributes.InputStatusString, InputStatus.Ok);
            }

            if (eventArgs.Time > _heave.TimeStamp + 10000000)
            {
                _heave.TimedUpdate(eventArgs.Heave, eventArgs.Time);
                _heave.SetAttribute(ParamAttributes.InputStatusString, InputStatus.Ok);
            }

            // When DirectionData is null, the lifted comparison with null is false, so this block
            // is skipped. Contains tests for a substring of the semicolon-joined source list.
            if (eventArgs.Time > DirectionData?.HeadingDegParameterValue.Timestamp + 10000000 && !(Double.IsNaN(eventArgs.Heading)))
            {
                if (!String.IsNullOrEmpty(DirectionData?.ActualHeadingDataSourceUsed) && AvailableMotionDataSources.Contains(DirectionData.ActualHeadingDataSourceUsed))
                {
                    DirectionData.HeadingDegParameterValue.TimedUpdate(eventArgs.Heading, eventArgs.Time);
                    DirectionData.HeadingDegParameterValue.InputStatus = InputStatus.Ok;
                }  
            }

            // In replay, heading is forwarded for every sample, without the one-second throttle,
            // whenever the replay heading source appears in the motion source list.
            if (IsReplay)
            {
                if (DirectionData?.ActualHeadingDataSourceUsedInReplay != null)
                {
                    if (AvailableMotionDataSources.Contains(DirectionData?.ActualHeadingDataSourceUsedInReplay))
                    {
                        DirectionData.HeadingDegParameterValue.TimedUpdate(eventArgs.Heading, eventArgs.Time);
                        DirectionData.HeadingDegParameterValue.InputStatus = InputStatus.Ok;
                    }
                }
            }

            // Subscribers receive the corrected, possibly manual-heading values, and the original
            // sender is passed through.
            MotionDataEvent?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// Raises a heading-only event with zero roll, pitch and heave. It skips the pipeline, so
        /// nothing is stored or published.
        /// </summary>
        public void SendMotionDataPackagewHeading(ulong timestamp, double value)
        {
            MotionDataEvent?.Invoke(this, new MotionDataEventArgs(timestamp, 0, 0, 0, value));
        }

        /// <summary>
        /// Pairs the new heading with the last published roll, pitch and heave, which may be up to
        /// one second old.
        /// </summary>
        private void DirectionData_HeadingChanged(HeadingValueWithTimeStamp obj)
        {
            MotionDataEvent?.Invoke(this, new MotionDataEventArgs(obj.TimeStamp, _roll.Value, _pitch.Value, _heave.Value, obj.Value));
        }

        /// <summary>
        /// Angles are in degrees. When all three are under 1e-4, correction is switched off and the
        /// previous quaternion is left unused.
        /// </summary>
        internal void Mru_InstallationUpdateEvent(object sender, InstallationUpdateArgs e)
        {
            if (Math.Abs(e.Alpha.X) < 1e-4 && Math.Abs(e.Alpha.Y) < 1e-4 && Math.Abs(e.Alpha.Z) < 1e-4)
            {
                _correctionRequired = false;
                return;
            }

            var xQuaternion = (Quaternion)Quaternion.RotationAxis(Vector3.UnitX, Helpers.ToRadians(e.Alpha.X));
            var yQuaternion = (Quaternion)Quaternion.RotationAxis(Vector3.UnitY, Helpers.ToRadians(e.Alpha.Y));
            var zQuaternion = (Quaternion)Quaternion.RotationAxis(Vector3.UnitZ, Helpers.ToRadians(e.Alpha.Z));

            // Rotations are combined in X, Y, Z order, and quaternion multiplication depends on
            // that order.
            _installation = xQuaternion * yQuaternion * zQuaternion;
            _correctionRequired = true;
        }

        internal void ManualHeadingSettingChanged(Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.ManualSetting manualHeadingSetting)
        {
            // Takes effect from the next sample, where it overrides any heading from telegrams or
            // DirectionData.
            _isHeadingManual = manualHeadingSetting.IsManual;
            _manualHeadingValue = manualHeadingSetting.ManualValue;
        }

        public string AvailableMotionDataSources
        {
            // Returns "Auto" followed by the roll telegram names in priority order, separated by
            // ";". Example: telegrams A and B give "Auto;A;B;", and TrimEnd turns that into
            // "Auto;A;B". With no telegrams the result is "Auto".
            get
            {
                var mruTelegramValue = Navigation.GetTelegramsListSortedByPriority(_telegramUsageMap, OwnShipParam.RollString);
                var availableMruTelegrams = mruTelegramValue.Select(telegramValue => telegramValue.TelegramName).ToList();

                return availableMruTelegrams.Aggregate("Auto;", (current, telegram) => current + (telegram + ";")).TrimEnd(';');
            }
        }

        public void LoadConfiguration(IHierarchicalParameterStg configStg)
        {
            _configurationStorage = configStg;
            _motionDataSource = configStg.GetValue("MotionDataSource", _motionDataSource);
            // The rate is in Hz and is clamped to at least 1. Example: 10 Hz gives 10000000 / 10 =
            // 1000000 ticks (0.1 s), and 3 Hz gives 3333333 through integer division. Above 900 Hz
            // the gap is 0, so every sample is recorded.
            var frequency = configStg.GetValue("MRURecordingRate", 1);
            if (frequency < 1)
            {
                frequency = 1;
            }
            if (frequency > 900)
            {
                _MRURecordingUpdate = 0;
            }
            else
            {
                _MRURecordingUpdate = 10000000L / frequency;
            }
        }

        public MotionDataWithTimeStamp CurrentMotionDataWithTimeStamp
        {
            get
            {
                // A roll that was never published (stamp 0) is reported with the current time.
                // HasTimedOut still uses the raw stamp, so it reports true in that case.
                var roolTimeStamp = _roll.Timestamp;
                if (roolTimeStamp == 0)
                {                    
                    roolTimeStamp = (ulong)_timeServer.GetFileTimeAsLong();
                }

                return new MotionDataWithTimeStamp
                {
                    MotionData = new Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion.MotionData
                    {
                        Heave = _heave.Value,
                        Sway = 0,
                        Surge = 0,
                        Roll = _roll.Value,
                        Pitch = _pitch.Value,
                        Yaw = DirectionData.HeadingDegParameterValue.Value
                    },
                    Time = new Time { Filetime = roolTimeStamp },
                    HasTimedOut = CheckTimeOut(_roll.Timestamp, MruDataDeltaTime)
                };
            }
        }

        /// <summary>
        /// The timeout is strict. Example: now 100000000 and stamp 79000000 give a difference of
        /// 21000000, which is above 20000000, so it has timed out.
        /// </summary>
        public bool CheckTimeOut(ulong timestamp, long deltaTime)
        {
            var currentTime = _timeServer.GetFileTimeAsLong();
            var timeDiff = currentTime - (long)timestamp;
            
            return (timeDiff > deltaTime);
        }

        /// <summary>
        /// New history objects are created instead of being cleared, and they take the current
        /// IsReplay flag.
        /// </summary>
        private void ResetOnlyMotionValues()
        {
            // Clears values and timestamps but keeps input status. Zero timestamps let the next
            // sample pass every throttle check.
            _roll.Value = 0;
            _pitch.Value = 0;
            _heave.Value = 0;
            _motionDataParameter.Set(new[] { 0.0, 0.0, 0.0, 0.0 });
            _roll.TimeStamp = 0;
            _pitch.TimeStamp = 0;
            _heave.TimeStamp = 0;
            _motionDataParameter.TimeStamp = 0;
            _rollHistory = new DoubleParameterValueHistory(1000);
            _pitchHistory = new DoubleParameterValueHistory(1000);
            _heaveHistory = new DoubleParameterValueHistory(1000);
            _headingHistory = new DoubleParameterValueHistory(1000);
            IsReplay = _isReplay;
        }

        private void ResetMotionValues()
        {
            // Marks the values as missing before clearing them. This is the reset used on an Auto
            // source loss, on Stop and on mode changes.
            _roll.SetAttribute(ParamAttributes.InputStatusString, InputStatus.NoInput);
            _pitch.SetAttribute(ParamAttributes.InputStatusString, InputStatus.NoInput);
            _heave.SetAttribute(ParamAttributes.InputStatusString, InputStatus.NoInput);            
            ResetOnlyMotionValues();
        }

        public bool IsHeadingValid()
        {
            // Heading is reported as valid no matter what state the object is in.
            return true;
        }

        public void ModeChanged(OperationMode newMode)
        {
            // Every mode change, whatever the new mode, marks motion as NoInput and discards the
            // values and histories.
            ResetMotionValues();
        }
    }
}

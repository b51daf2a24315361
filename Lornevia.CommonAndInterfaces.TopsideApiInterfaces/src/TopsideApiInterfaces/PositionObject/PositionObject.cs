using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.TopsideApiInterfaces.PositionObject
{
    ///<inheritdoc/>
    public class AlarmOperation : IAlarmOperation
    {
        #region Declarations

        /// <summary>
        /// A new handler starts out Silenced, with both limits at zero and sound disabled, and no
        /// events are raised for these initial values.
        /// </summary>
        private AlarmState _alarmState = AlarmState.Silenced;
        private double _firstLimit;
        private double _secondLimit;
        private bool _isSoundEnabled;

        #endregion

        /// <summary>
        /// Method fires the alarm state events
        /// </summary>
        public event OnAlarmStateEventHandler OnAlarmState;
        public event OnAlarmLimitEventHandler OnFirstLimit;
        /// <summary>
        /// Method fires the audio signal enable/disable events
        /// </summary>
        public event OnAlarmSoundEnabledEventHandler OnSoundEnabled;
        /// <summary>
        /// Method fires the alarm second limit change events
        /// </summary>
        public event OnAlarmLimitEventHandler OnSecondLimit;
        /// <summary>
        /// Method fires the ping activation events
        /// </summary>
        public event OnPingAlarmActivationEventHandler OnElementsEnabledForAlarm;
        /// <summary>
        /// Method fires the element activation events with <paramref name="pingactivations"/>
        /// </summary>
        /// <param name="pingactivations"></param>
        protected virtual void OnElementsAlarmActivation(AlarmEnabledElement[] pingactivations)
        {
            if (OnElementsEnabledForAlarm != null)
                OnElementsEnabledForAlarm(pingactivations);
        }
        /// <summary>
        /// Method fires the OnElements Causing Alarm events
        /// </summary>
        public event OnPingCausingAlarmEventHandler OnElementsCausingAlarm;
        ///<inheritdoc/>
        public virtual AlarmState AlarmState
        {
            get { return _alarmState; }
            set
            {
                // The event is raised only when the state actually changes; setting the same value
                // again stays silent.
                if (_alarmState != value)
                {
                    _alarmState = value;
                    FireOnAlarmChange(value);
                }
            }
        }

        ///<inheritdoc/>
        public virtual double FirstLimit
        {
            get { return _firstLimit; }
            set
            {
                // Changes of 0.01 or less are ignored and raise no event. Going from 5.000 to
                // 5.005 keeps 5.000 and stays silent, while going to 5.02 stores 5.02 and raises
                // OnFirstLimit.
                if (Math.Abs(_firstLimit - value) > 0.01)
                {
                    _firstLimit = value;
                    FireOnFirstLimitChange(value);
                }
            }
        }

        /// <inheritdoc/>
        public virtual double SecondLimit
        {
            get { return _secondLimit; }
            set
            {
                // Uses the same 0.01 tolerance as FirstLimit, so small changes never reach
                // OnSecondLimit.
                if (Math.Abs(_secondLimit - value) > 0.01)
                {
                    _secondLimit = value;
                    FireOnSecondLimitChange(value);
                }
            }
        }

        /// <inheritdoc/>
        public virtual AlarmEnabledElement[] ElementsEnabledForAlarm { get; set; }

        /// <summary>
        /// Method fires the on alarm change events
        /// </summary>
        public void FireOnAlarmChange(AlarmState alarmState)
        {
            // Each event is checked for subscribers before it is raised, so firing with no
            // subscribers does nothing.
            if (OnAlarmState != null) OnAlarmState(alarmState);
        }
        /// <summary>
        /// Method fires the sound enable/disable event
        /// </summary>
        public void FireOnSoundEnabledChange(bool audioOn)
        {
            if (OnSoundEnabled != null) OnSoundEnabled(audioOn);
        }
        /// <summary>
        /// Method fires the event for first limit change with <paramref name="alarmLimit"/>
        /// </summary>
        public void FireOnFirstLimitChange(double alarmLimit)
        {
            if (OnFirstLimit != null) OnFirstLimit(alarmLimit);
        }
        /// <summary>
        /// Method fires the event for second limit change with <paramref name="alarmLimit"/>
        /// </summary>
        public void FireOnSecondLimitChange(double alarmLimit)
        {
            if (OnSecondLimit != null) OnSecondLimit(alarmLimit);
        }
        /// <summary>
        /// Method fires the event for elements causing alarm change with <paramref name="pingList"/>
        /// </summary>
        public void FireOnElementsCausingAlarmChange(AlarmElement[] pingList)
        {
            if (OnElementsCausingAlarm != null)
                OnElementsCausingAlarm(pingList);
        }
        /// <summary>
        /// Method fires the ping activation event with <paramref name="pingList"/>
        /// </summary>
        /// <param name="pingList"></param>
        public void FireOnElementsEnabledForAlarmChange(AlarmEnabledElement[] pingList)
        {
            if (OnElementsEnabledForAlarm != null)
                OnElementsEnabledForAlarm(pingList);
        }

        ///<inheritdoc/>
        public virtual AlarmElement[] ElementsCausingAlarm { get { return null; } }

        ///<inheritdoc/>
        public virtual bool IsSoundEnabled
        {
            get { return _isSoundEnabled; }
            set
            {
                // Only an actual change raises OnSoundEnabled.
                if (_isSoundEnabled != value)
                {
                    _isSoundEnabled = value;
                    FireOnSoundEnabledChange(value);
                }
            }
        }
    }

    ///<inheritdoc/>
    public class PositionObject : IPositionObject
    {
        #region Declarations

        /// <summary>
        /// History keeps points at one-second steps over a window of up to fifteen minutes, so a
        /// full history holds roughly 900 points.
        /// </summary>
        private const uint HistoryTimeStepInSeconds = 1;
        private const uint HistoryMaxDurationInMinutes = 15;

        /// <summary>
        /// Constructor for position object
        /// </summary>
        /// <param name="type">Position object type</param>
        /// <param name="latitudeRad">Latitude of the position object</param>
        /// <param name="longitudeRad">Longitude of the position object</param>
        /// <param name="absoluteDepth">Absolute depth of the position object</param>
        public PositionObject(PositionObjectType? type, double? latitudeRad, double? longitudeRad, double? absoluteDepth) :
            this(type, null, null, latitudeRad, longitudeRad, absoluteDepth, null, null, null, null, null, null, false)
        {
        }

        /// <summary>
        /// The history buffer is created once for each instance and is never replaced; the
        /// HistoryPoints setter adds points to it rather than swapping it out.
        /// </summary>
        private readonly VesselHistoryPointList _historyPoints = new VesselHistoryPointList(HistoryTimeStepInSeconds, HistoryMaxDurationInMinutes);
        private IList<CornerPoint> _cornerPoints = new List<CornerPoint>();
        #endregion

        /// <summary>
        /// Constructor for position object
        /// </summary>
        /// <param name="reuseableId">Reuseable identity of the position object</param>
        /// <param name="uniqueId">Unique identity of the position object</param>
        /// <param name="trackId">Track identity of the position object </param>
        /// <param name="latitudeRad">Latitude of the position object</param>
        /// <param name="longitudeRad">Longitude of the position object</param>
        /// <param name="depth">Absolute depth of the position object</param>
        /// <param name="course">Course in Radian of the position object</param>
        /// <param name="speed">Speed of the position object</param>
        /// <param name="sinkRate">Sink rate of the Position object</param>
        /// <param name="time">Specify the time</param>
        public PositionObject(uint reuseableId, uint uniqueId, uint trackId, double latitudeRad,
                               double longitudeRad, double depth, double course, double speed, double sinkRate, UInt64 time)
        {
            // Initialize runs first, so every property not set below starts out null.
            Initialize();
            // This constructor always marks the object as ShipStation, whatever the other
            // arguments are.
            Type = PositionObjectType.ShipStation;
            ReusableIdentifier = reuseableId;
            UniqueIdentifier = uniqueId;
            TrackId = trackId;
            SetPositionData(latitudeRad, longitudeRad, depth, time);
            CourseRad = course;
            Speed = speed;
            SinkRate = sinkRate;
        }

        /// <summary>
        /// Initialize resets the listed properties to null. Properties not in the list, such as
        /// ExternalIdentifier, Time, Name, TrackId and TrackState, are left unchanged.
        /// </summary>
        private void Initialize()
        {
            Type = null;
            ReusableIdentifier = null;
            UniqueIdentifier = null;
            LatitudeRad = null;
            LongitudeRad = null;
            AbsoluteDepth = null;
            Range = null;
            BearingRad = null;
            SinkRate = null;
            CourseRad = null;
            Speed = null;
            Comments = null;
            IsObjectHighlighted = null;
            Priority = null;
            AlarmState = null;
            AlarmSound = null;
        }

        /// <summary>
        /// Constructor for position object <paramref name="type"/>
        /// </summary>
        /// <param name="type">Position object type</param>
        /// <param name="reusableIdentifier">Reusable identifer of position object</param>
        /// <param name="uniqueIdentifier">unique identifier of position object</param>
        /// <param name="latitudeRad">Latitude in Radian of position object</param>
        /// <param name="longitudeRad">Longitude in Radian of position object</param>
        /// <param name="absoluteDepth">Absolute depth of position object</param>
        /// <param name="range">Range of position object</param>
        /// <param name="bearing">Beraing of position object</param>
        /// <param name="sinkRate">SinkRate of position object</param>
        /// <param name="course">Course of position object</param>
        /// <param name="speed">Speed of position object</param>
        /// <param name="comments">Comments of position object</param>
        /// <param name="isObjectHighligthed">Object highlighted</param>
        /// <param name="priority">Priority of position object</param>
        /// <param name="alarmState">Alarm state of position object</param>
        /// <param name="alarmSound">Alarm sound of position object</param>
        public PositionObject(
                     PositionObjectType? type,
                     uint? reusableIdentifier = null,
                     uint? uniqueIdentifier = null,
                     double? latitudeRad = null,
                     double? longitudeRad = null,
                     double? absoluteDepth = null,
                     double? range = null,
                     double? bearing = null,
                     double? sinkRate = null,
                     double? course = null,
                     double? speed = null,
                     string comments = null,
                     bool isObjectHighligthed = false,
                     bool? priority = false,
                     AlarmState? alarmState = null,
                     bool? alarmSound = null
                     )
        {
            Initialize();

            Type = type;
            ReusableIdentifier = reusableIdentifier;
            UniqueIdentifier = uniqueIdentifier;
            LatitudeRad = latitudeRad;
            LongitudeRad = longitudeRad;
            AbsoluteDepth = absoluteDepth;
            Range = range;
            BearingRad = bearing;
            SinkRate = sinkRate;
            CourseRad = course;
            Speed = speed;
            Comments = comments;
            // isObjectHighligthed is not nullable, so after this constructor IsObjectHighlighted
            // is never null; it is false unless set.
            IsObjectHighlighted = isObjectHighligthed;
            Priority = priority;
            AlarmState = alarmState;
            AlarmSound = alarmSound;
        }

        /// <summary>
        /// Constructor for position object
        /// </summary>
        public PositionObject()
        {
            Initialize();
        }

        /// <summary>
        /// Set the position data
        /// </summary>
        /// <param name="latitudeRad">Latitude of position object</param>
        /// <param name="longitudeRad">Longitude of positin object</param>
        /// <param name="depth">Depth of position object</param>
        /// <param name="time">Time of position object</param>
        public void SetPositionData(double latitudeRad, double longitudeRad, double? depth, UInt64? time)
        {
            LatitudeRad = latitudeRad;
            LongitudeRad = longitudeRad;
            // A null time or depth keeps the previous value, but latitude and longitude are always
            // overwritten.
            Time = time ?? Time;
            AbsoluteDepth = depth ?? AbsoluteDepth;

            var historyPointsRemoved = (uint) 0;
            // A history point is recorded only when both time and depth are supplied in this call.
            // A position-only update changes the current fix but adds nothing to the history.
            if (time != null && depth != null)
            {
                var result = _historyPoints.AddHistoryPoint(new HistoryPoint(latitudeRad, longitudeRad, depth.Value, Time.Value));
                if (result != null)
                {
                    historyPointsRemoved = result.Value;
                }
            }

            // This is rebuilt on every call. When no point was added, the removed count is zero,
            // and PositionAddedToHistory compares the history against the current Time, with 0
            // used when Time is null.
            HistoryPositionInformation = new HistoryPositionInformation
            {
                PointsRemovedFromHistory = historyPointsRemoved,
                PositionAddedToHistory = _historyPoints.MostRecentPointTimeEqualTo(Time ?? 0)
            };
        }

        ///<inheritdoc/>
        public PositionObjectType? Type { get; set; }
        
        ///<inheritdoc/>
        public uint? ReusableIdentifier { get; set; }
        
        ///<inheritdoc/>
        public uint? UniqueIdentifier { get; set; }
        
        ///<inheritdoc/>
        public uint? ExternalIdentifier { get; set; }

        ///<inheritdoc/>
        public double? LatitudeRad { get; set; }

        ///<inheritdoc/>
        public double? LongitudeRad { get; set; }

        ///<inheritdoc/>
        public double? AbsoluteDepth { get; set; }

        ///<inheritdoc/>
        public double? Range { get; set; }

        ///<inheritdoc/>
        public double? BearingRad { get; set; }

        ///<inheritdoc/>
        public double? SinkRate { get; set; }

        ///<inheritdoc/>
        public double? CourseRad { get; set; }

        ///<inheritdoc/>
        public double? Speed { get; set; }

        ///<inheritdoc/>
        public string Comments { get; set; }

        ///<inheritdoc/>
        public UInt64? Time { get; set; }

        ///<inheritdoc/>
        public IList<HistoryPoint> HistoryPoints
        {
            // Each get returns a new list, so changing the returned list does not affect the
            // stored history.
            get { return _historyPoints.ToList (); }
            set
            {
                // A null value is ignored. Points are appended to the existing history, which is
                // never cleared, and the removal counts from AddHistoryPoint are discarded.
                if (value != null)
                {
                    foreach (var historyPoint in value)
                    {
                        _historyPoints.AddHistoryPoint(historyPoint);
                    }
                }
            }
        }

        internal IList<HistoryPoint> InternalHistoryPoints
        {
            set
            {
                uint? historyPointsRemoved = 0;
                // This throws if value is null. The removal counts are added up, and a null result
                // counts as zero, but the total is not stored anywhere.
                foreach (var historyPoint in value)
                {
                    var result = _historyPoints.AddHistoryPoint(historyPoint);
                    historyPointsRemoved += result ?? 0;
                }
            }

        }

        ///<inheritdoc/>
        public bool? IsObjectHighlighted { get; set; }

        ///<inheritdoc/>
        public bool? Priority { get; set; }

        ///<inheritdoc/>
        public AlarmState? AlarmState { get; set; }

        ///<inheritdoc/>
        public uint? TrackId { get; set; }

        ///<inheritdoc/>
        public IList<CornerPoint> CornerPoints
        {
            get { return _cornerPoints; }
            // This stores the caller's list reference directly, so later changes the caller makes
            // to that list show up here, and a null value is accepted.
            set { _cornerPoints = value; }
        }

        ///<inheritdoc/>
        public HistoryPositionInformation HistoryPositionInformation { get; set; }
        
        ///<inheritdoc/>
        public string Name { get; set; }

        ///<inheritdoc/>
        public PositionObjectTrackState? TrackState { get; set; }

        ///<inheritdoc/>
        public bool? IsManual { get; set; }

        ///<inheritdoc/>
        public bool? AlarmSound { get; set; }
    }
}

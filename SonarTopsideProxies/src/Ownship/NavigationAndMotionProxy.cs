/*
 * Keeps the own-ship navigation, motion, draft, bottom-depth and track-history state of a topside
 * service client, relays it to local subscribers, and exposes read-only menu data sources over it.
 * Once connected, the class subscribes to its own base-class service events and caches each update
 * as it arrives. Navigation and motion updates are also handed to cyclic timers, which call
 * subscriber callbacks at the interval each subscriber asked for. Draft and bottom-depth updates
 * go straight to plain delegate lists. Shutdown undoes the timer registrations and disposes the
 * timers before the base shutdown.
 */
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.Utility.Timers;
using Lornevia.TopsideApiInterfaces.OwnShip;

// ReSharper disable once CheckNamespace
namespace SonarTopsideProxies.Ownship
{
    /// <summary>
    /// The class is its own service client: it derives from NavigationAndMotionServiceProxy and
    /// later stores itself in _proxy, so calls through _proxy, typed as the base class, reach the
    /// base members rather than the same-named members declared here without override.
    /// </summary>
    public class NavigationAndMotionProxy : NavigationAndMotionServiceProxy, INavigationAndMotion, IMenuElementProvider, IServiceProvider
    {
        /// <summary>
        /// Initialize fetches history and subscribes through the service, so it runs only after the
        /// base connect step has set up the connection.
        /// </summary>
        public override void ConnectToServer(string baseAddress)
        {
            base.ConnectToServer(baseAddress);
            Initialize();
        }

        // Timers calling our callback functions
        private CyclicTimer<NavigationDataWithTimeStamp> _navDataTimer = new CyclicTimer<NavigationDataWithTimeStamp>(TimeSpan.FromSeconds(NavUpdateInterval));
        /// <summary>
        /// Motion data gets a 0.1 s base timer and navigation data a 1 s one, both from the
        /// constants below; the constants can be used in these field initializers because they are
        /// compile-time constants.
        /// </summary>
        private CyclicTimer<MotionDataWithTimeStamp> _motionDataTimer = new CyclicTimer<MotionDataWithTimeStamp>(TimeSpan.FromSeconds(MotionUpdateInterval));

        /// <summary>
        /// Maps each caller's delegate to the wrapper registered with the timer, so Unsubscribe can
        /// find and remove that exact wrapper given only the caller's delegate.
        /// </summary>
        private IDictionary<NotifyNavigationDataDelegate, ICallback<NavigationDataWithTimeStamp>> _navDataCallbacks = new Dictionary<NotifyNavigationDataDelegate, ICallback<NavigationDataWithTimeStamp>>();
        private IDictionary<NotifyMotionDataDelegate, ICallback<MotionDataWithTimeStamp>> _motionDataCallbacks = new Dictionary<NotifyMotionDataDelegate, ICallback<MotionDataWithTimeStamp>>();

        /// <summary>
        /// Draft and bottom-depth subscribers bypass the timers and are called in order, once for
        /// each update, from the service event handlers below.
        /// </summary>
        private IList<NotifyDraftSensorDataDelegate> _draftSensorDataDelegates = new List<NotifyDraftSensorDataDelegate>();
        private IList<NotifyBottomDepthDataDelegate> _bottomDepthDataDelegates = new List<NotifyBottomDepthDataDelegate>();

        /// <summary>
        /// Set to this instance in Initialize; used so that calls go to the base-class service
        /// members instead of the local overloads and hiding members.
        /// </summary>
        private NavigationAndMotionServiceProxy _proxy;

        private const double NavUpdateInterval = 1.0;
        private const double MotionUpdateInterval = 0.1;
        /// <summary>
        /// Last values received from the service; they hold the field default until the first
        /// matching update arrives, and the properties and event add accessors below hand them out
        /// unchanged.
        /// </summary>
        private MotionDataWithTimeStamp _motionData;
        private NavigationDataWithTimeStamp _navData;
        private DraftSensorDataWithTimeStamp _draftSensorData;
        private BottomDepthDataWithTimeStamp _bottomDepthData;
        /// <summary>
        /// Track-line history, seeded in Initialize and kept current by the history-added and
        /// history-cleared handlers; it is null after Shutdown.
        /// </summary>
        private VesselHistoryPointList _historyPoints;
        /// <summary>
        /// Snapshot of the latest navigation position, rebuilt by UpdateCurrentPosition on each
        /// navigation update.
        /// </summary>
        private Position _currentPosition;
        /// <summary>
        /// Holds the list built by the latest GetMenuElements call; it is replaced on each call and
        /// set to null in Shutdown.
        /// </summary>
        private List<MenuElementInfo> _menuElements;

        /// <summary>
        /// Call order matters here: the history is loaded, server subscriptions are opened, service
        /// events are hooked, and only then are the timers seeded and started. It always returns
        /// true.
        /// </summary>
        public bool Initialize()
        {
            _proxy = this;
            // The 10 and 60 passed to the list match the arguments of the history request, which
            // by this class's parameter names are a minimum step of 10 ms and a maximum duration
            // of 60 s.
            _historyPoints = new VesselHistoryPointList(10, 60, _proxy.GetNavigationDataHistory(10, 60));
            // These bind to the base-class overloads that take a number, so 0 asks the server for
            // every update rather than a throttled stream.
            _proxy.SubscribeToMotionData(0);
            _proxy.SubscribeToNavigationData(0);
            // These are the base-class events; the handlers cache the data and feed it to the
            // timers and delegate lists.
            _proxy.NotifyNavigationDataChanged += _proxy_NotifyNavigationDataChanged;
            _proxy.NotifyMotionDataChanged += _proxy_NotifyMotionDataChanged;
            _proxy.NotifyDraftSensorData += _proxy_NotifyDraftSensorDataChanged;
            _proxy.NotifyBottomDepthData += _proxy_NotifyBottomDepthDataChanged;
            _proxy.NotifyNavigationDataHistoryElementAdded += _proxy_NotifyNavigationDataHistoryElementAdded;
            _proxy.NotifyNavigationDataHistoryCleared += _proxy_NotifyNavigationDataHistoryCleared;
            _proxy.NotifyVisibleTrackLineHistoryLengthInMinutesChanged += _proxy_NotifyVisibleTrackLineHistoryLengthInMinutesChanged;
            // Seeds the navigation timer with default data stamped with Filetime 0 and marked
            // HasTimedOut, so the timer has a value marked as timed out before any real update is
            // received.
            _navDataTimer.ReceiveData(new NavigationDataWithTimeStamp()
            {
                NavigationData = NavigationAndMotionDataHelper.GetDefaultNavigationData(),
                Time = new Time() { Filetime = 0 },
                HasTimedOut = true,

            });
            // Motion is seeded the same way before its timer starts.
            _navDataTimer.Start();
            _motionDataTimer.ReceiveData(new MotionDataWithTimeStamp()
            {
                MotionData = NavigationAndMotionDataHelper.GetDefaultMotionData(),
                Time = new Time() { Filetime = 0 },
                HasTimedOut = true,
            });
            _motionDataTimer.Start();
            return true;
        }

        /// <summary>
        /// Tears down in order: server subscriptions, service event handlers, menu list, timer
        /// callbacks, timers, history, then the base shutdown. After this the timers and history
        /// are null, so subscribe calls and the TrackLineHistory consumers must not be used again.
        /// </summary>
        public override void Shutdown()
        {
            // This is the base-class parameterless UnsubscribeAll, not the two-argument overload
            // declared below.
            _proxy.UnsubscribeAll();
            _proxy.NotifyNavigationDataHistoryElementAdded -= _proxy_NotifyNavigationDataHistoryElementAdded;
            _proxy.NotifyNavigationDataHistoryCleared -= _proxy_NotifyNavigationDataHistoryCleared;
            _proxy.NotifyDraftSensorData -= _proxy_NotifyDraftSensorDataChanged;
            _proxy.NotifyBottomDepthData -= _proxy_NotifyBottomDepthDataChanged;
            _proxy.NotifyVisibleTrackLineHistoryLengthInMinutesChanged -= _proxy_NotifyVisibleTrackLineHistoryLengthInMinutesChanged;
            if (_menuElements != null)
            {
                _menuElements = null;
            }
            // Keys are copied to an array first because removing dictionary entries while
            // enumerating Keys throws InvalidOperationException.
            var motions = new NotifyMotionDataDelegate[_motionDataCallbacks.Keys.Count];
            _motionDataCallbacks.Keys.CopyTo(motions, 0);
            foreach (var md in motions)
            {
                _motionDataTimer.RemoveCallback(_motionDataCallbacks[md]);
                _motionDataCallbacks.Remove(md);
            }
            motions = null;
            var navData = new NotifyNavigationDataDelegate[_navDataCallbacks.Keys.Count];
            _navDataCallbacks.Keys.CopyTo(navData, 0);
            foreach (var nd in navData)
            {
                _navDataTimer.RemoveCallback(_navDataCallbacks[nd]);
                _navDataCallbacks.Remove(nd);
            }
            navData = null;
            // The timers are disposed only after every callback has been removed from them, and
            // the fields are nulled so later use fails fast.
            _motionDataTimer.Dispose();
            _motionDataTimer = null;
            _navDataTimer.Dispose();
            _navDataTimer = null;
            _historyPoints.Clear();
            _historyPoints = null;
            // The base shutdown runs last, after all local state that depends on the service has
            // been released.
            base.Shutdown();
        }

        /// <summary>
        /// Returns this instance, held in _proxy, whatever type is requested; serviceType is not
        /// examined and null is returned only if Initialize has not yet run.
        /// </summary>
        public object GetService(Type serviceType)
        {
            return _proxy;
        }

        /// <summary>
        /// Subscribes to own ship motion change from server. The provided delegate will be invoked when new motion data received from server.
        /// </summary>
        /// <param name="notifyMotionDataDelegate">Specifies the delegate to invoke on own ship motion change.</param>
        /// <param name="updateFrequencyMs">Specifies the update frequency (in ms) of the callback. If frequency is set to 0 all updates will be returned. Default is 0.</param>
        public void SubscribeToMotionData(NotifyMotionDataDelegate notifyMotionDataDelegate, uint updateFrequencyMs = 0)
        {
            // The delegate is wrapped so the timer, which calls ICallback instances, can invoke
            // it.
            var mdcb = new MotionDataCallback(notifyMotionDataDelegate);
            // The millisecond value becomes the callback interval; for example 500 gives a 0.5 s
            // TimeSpan, and the documented 0 asks for every update.
            _motionDataTimer.AddCallback(TimeSpan.FromMilliseconds(updateFrequencyMs), mdcb);
            // The same delegate can be registered only once: Dictionary.Add throws
            // ArgumentException on a duplicate key, and this line runs after the timer
            // registration.
            _motionDataCallbacks.Add(notifyMotionDataDelegate, mdcb);
        }

        /// <summary>
        /// Custom accessors keep subscribers in a list so the draft handler can call them in order;
        /// add also pushes the cached value at once.
        /// </summary>
        public event NotifyDraftSensorDataDelegate NotifyDraftSensorDataChanged
        {
            add
            {
                _draftSensorDataDelegates.Add(value);
                // The new subscriber is called at once with the last draft data, which is the
                // field's default if no update has arrived yet; this call runs on the caller's
                // thread inside the += statement.
                value(_draftSensorData);
            }
            remove { _draftSensorDataDelegates.Remove(value); }
        }

        /// <summary>
        /// Same pattern as the draft event: list-based subscription plus an immediate call with the
        /// cached bottom-depth data.
        /// </summary>
        public event NotifyBottomDepthDataDelegate NotifyBottomDepthDataChanged
        {
            add
            {
                _bottomDepthDataDelegates.Add(value);
                value(_bottomDepthData);
            }
            remove { _bottomDepthDataDelegates.Remove(value); }
        }

        /// <summary>
        /// Unsubscribes to own ship motion data change from the server.
        /// </summary>
        /// <param name="motionDataDelegate">Specifies the delegate that was received by the SubscribeMotionData function.</param>
        public void UnsubscribeMotionData(NotifyMotionDataDelegate motionDataDelegate)
        {
            // Null or unknown delegates are ignored, so calling this twice, or for a delegate
            // never subscribed, does nothing.
            if (motionDataDelegate != null && _motionDataCallbacks.ContainsKey(motionDataDelegate))
            {
                _motionDataTimer.RemoveCallback(_motionDataCallbacks[motionDataDelegate]);
                _motionDataCallbacks.Remove(motionDataDelegate);
            }
        }

        /// <summary>
        /// Subscribes to own ship navigation change from server. The provided delegate will be invoked when new navigation data received from server.
        /// </summary>
        /// <param name="notifyNavigationDataDelegate">Specifies the delegate to invoke on own ship navigation change.</param>
        /// <param name="updateFrequencyMs">Specifies the update frequency (in ms) of the callback. If frequency is set to 0 all updates will be returned. Default is 0.</param>
        public void SubscribeToNavigationData(NotifyNavigationDataDelegate notifyNavigationDataDelegate, uint updateFrequencyMs = 0)
        {
            // Mirrors SubscribeToMotionData on the navigation timer, with the same interval
            // conversion and the same one-registration-per-delegate rule.
            var ndcb = new NavDataCallback(notifyNavigationDataDelegate);
            _navDataTimer.AddCallback(TimeSpan.FromMilliseconds(updateFrequencyMs), ndcb);
            _navDataCallbacks.Add(notifyNavigationDataDelegate, ndcb);
        }

        /// <summary>
        /// Unsubscribes to own ship navigation data change from the server.
        /// </summary>
        /// <param name="navDataDelegate">Specifies the delegate that was received by the SubscribeNavigationData function.</param>
        public void UnsubscribeNavigationData(NotifyNavigationDataDelegate navDataDelegate)
        {
            // As with motion, an unknown or null delegate is silently ignored.
            if (navDataDelegate != null && _navDataCallbacks.ContainsKey(navDataDelegate))
            {
                _navDataTimer.RemoveCallback(_navDataCallbacks[navDataDelegate]);
                _navDataCallbacks.Remove(navDataDelegate);
            }
        }

        /// <summary>
        /// Raised from the service handler when the visible track-line length changes; it carries
        /// the new length in minutes.
        /// </summary>
        public event NavigationHistoryLineLengthInMinutesChangedDelegate NavigationHistoryLineLengthInMinutesChanged;

        /// <summary>
        /// Unsubscribes to all The provided delegate
        /// </summary>
        public void UnsubscribeAll(NotifyNavigationDataDelegate navDataDelegate, NotifyMotionDataDelegate motionDataDelegate)
        {
            // Either argument may be null, and each non-null one is removed independently through
            // the single-type unsubscribe methods.
            if (motionDataDelegate != null)
            {
                UnsubscribeMotionData(motionDataDelegate);
            }
            if (navDataDelegate != null)
            {
                UnsubscribeNavigationData(navDataDelegate);
            }
        }

        /// <summary>
        /// Adapter that lets the motion timer call a NotifyMotionDataDelegate; the instance also
        /// serves as the dictionary value used to remove it from the timer later.
        /// </summary>
        internal class MotionDataCallback : ICallback<MotionDataWithTimeStamp>
        {
            private readonly NotifyMotionDataDelegate _motionDataDelegate;

            public MotionDataCallback(NotifyMotionDataDelegate motionDataDelegate)
            {
                _motionDataDelegate = motionDataDelegate;
            }

            public void Callback(MotionDataWithTimeStamp data)
            {
                _motionDataDelegate(data);
            }
        }

        /// <summary>
        /// Navigation counterpart of MotionDataCallback, with the same adapter and removal-key
        /// role.
        /// </summary>
        internal class NavDataCallback : ICallback<NavigationDataWithTimeStamp>
        {
            private readonly NotifyNavigationDataDelegate _navDataDelegate;

            public NavDataCallback(NotifyNavigationDataDelegate navDataDelegate)
            {
                _navDataDelegate = navDataDelegate;
            }

            public void Callback(NavigationDataWithTimeStamp data)
            {
                _navDataDelegate(data);
            }
        }

        /// <summary>
        /// These four properties return the cached values untouched, so callers see the last update
        /// or the field default before the first one.
        /// </summary>
        public MotionDataWithTimeStamp MotionData
        {
            get { return _motionData; }
        }

        public NavigationDataWithTimeStamp NavigationData
        {
            get { return _navData; }
        }

        public DraftSensorDataWithTimeStamp DraftSensorData
        {
            get { return _draftSensorData; }
        }

        public BottomDepthDataWithTimeStamp BottomDepthData
        {
            get { return _bottomDepthData; }
        }

        /// <summary>
        /// Goes to the server through the base-class member; 0 for either argument is passed on
        /// unchanged, and its meaning is set by the service.
        /// </summary>
        public HistoryPoint[] GetNavigationDataHistory(uint minimumStepMs = 0, uint maximumHistoryDurationSec = 0)
        {
            return _proxy.GetNavigationDataHistory(minimumStepMs, maximumHistoryDurationSec);
        }

        public void ClearNavigationDataHistory()
        {
            _proxy.ClearNavigationDataHistory();
        }

        /// <summary>
        /// Reads and writes go straight to the base-class property; a change reported back by the
        /// service is relayed through NavigationHistoryLineLengthInMinutesChanged.
        /// </summary>
        public int VisibleTrackLineHistoryLengthInMinutes
        {
            get { return _proxy.VisibleTrackLineHistoryLengthInMinutes; }
            set { _proxy.VisibleTrackLineHistoryLengthInMinutes = value; }
        }

        /// <summary>
        /// Exposes the locally maintained list, not a fresh server query; it stays in step through
        /// the history-added and history-cleared handlers.
        /// </summary>
        public IHistoryList<HistoryPoint> TrackLineHistory
        {
            get { return _historyPoints; }
        }

        /// <summary>
        /// Returns own ship heading [deg]
        /// </summary>
        public double Heading
        {
            // Reads the cached navigation data, so before the first navigation update it depends
            // on the field default, and it does not check HeadingValue validity.
            get { return _navData.NavigationData.HeadingValue.Value; }
        }

        /// <summary>
        /// Returns own ship position in lat/lon degrees on the surface and positive depth down in meter
        /// </summary>
        public Position VesselPosition { get { return _currentPosition; } }

        /// <summary>
        /// The value is cached first so that MotionData is current before the timer hands the same
        /// update to subscribers.
        /// </summary>
        void _proxy_NotifyMotionDataChanged(MotionDataWithTimeStamp motionData)
        {
            _motionData = motionData;
            _motionDataTimer.ReceiveData(motionData);
        }

        /// <summary>
        /// The cache, the position snapshot and the timer are updated in that order, so
        /// VesselPosition and NavigationData are current when timed subscribers are called.
        /// </summary>
        void _proxy_NotifyNavigationDataChanged(NavigationDataWithTimeStamp navData)
        {
            _navData = navData;
            UpdateCurrentPosition(navData.NavigationData.Position);
            _navDataTimer.ReceiveData(navData);
        }

        /// <summary>
        /// Caches the data and then calls each subscriber in list order; a subscriber must not add
        /// or remove itself during this loop, since changing a List while foreach walks it throws
        /// InvalidOperationException.
        /// </summary>
        void _proxy_NotifyDraftSensorDataChanged(DraftSensorDataWithTimeStamp draftSensorData)
        {
            _draftSensorData = draftSensorData;
            foreach (NotifyDraftSensorDataDelegate dgl in _draftSensorDataDelegates)
            {
                dgl(draftSensorData);
            }
        }

        /// <summary>
        /// Same cache-then-notify pattern as the draft handler, with the same
        /// no-modification-during-loop rule.
        /// </summary>
        void _proxy_NotifyBottomDepthDataChanged(BottomDepthDataWithTimeStamp bottomDepthData)
        {
            _bottomDepthData = bottomDepthData;
            foreach (NotifyBottomDepthDataDelegate dgl in _bottomDepthDataDelegates)
            {
                dgl(bottomDepthData);
            }
        }

        /// <summary>
        /// The server's history additions and clears are mirrored into the local list used by
        /// TrackLineHistory.
        /// </summary>
        void _proxy_NotifyNavigationDataHistoryElementAdded(HistoryPoint hp)
        {
            _historyPoints.AddHistoryPoint(hp);
        }

        void _proxy_NotifyNavigationDataHistoryCleared()
        {
            _historyPoints.Clear();
        }

        /// <summary>
        /// The null check keeps a change with no local listeners from throwing.
        /// </summary>
        void _proxy_NotifyVisibleTrackLineHistoryLengthInMinutesChanged(int historyLengthInMinutes)
        {
            if (NavigationHistoryLineLengthInMinutesChanged != null)
            {
                NavigationHistoryLineLengthInMinutesChanged(historyLengthInMinutes);
            }
        }

        /// <summary>
        /// Builds a new Position rather than keeping the received PositionInfo; only latitude,
        /// longitude and DepthValue.Value are copied, so validity flags are not carried over.
        /// </summary>
        void UpdateCurrentPosition(PositionInfo positionInfo)
        {
            _currentPosition = new Position()
            {
                SurfacePosition = new SurfacePosition()
                                    {Latitude = positionInfo.SurfacePosition.Latitude, Longitude = positionInfo.SurfacePosition.Longitude},
                Depth = positionInfo.DepthValue.Value,
            };
        }

        /// <summary>
        /// Each call builds five new data sources bound to this instance under fixed OwnShip paths
        /// and returns a copy of the list as an array; earlier sources are not unsubscribed.
        /// </summary>
        public MenuElementInfo[] GetMenuElements()
        {
            _menuElements = new List<MenuElementInfo>
                            {
                                new MenuElementInfo("OwnShip/Latitude", new LatitudeMenuElementDataProvider(this)),
                                new MenuElementInfo("OwnShip/Longitude", new LongitudeMenuElementDataProvider(this)),
                                new MenuElementInfo("OwnShip/Speed", new SpeedMenuElementDataProvider(this)),
                                new MenuElementInfo("OwnShip/Heading", new HeadingMenuElementDataProvider(this)),
                                new MenuElementInfo("OwnShip/VesselDraft", new DraftMenuElementDataProvider(this)),
                            };
            return _menuElements.ToArray();
        }

        /// <summary>
        /// Read-only speed data source for the menu: it forwards each navigation update's speed and
        /// reports validity and manual-setting changes as attributes.
        /// </summary>
        internal class SpeedMenuElementDataProvider : IMenuElementDataSource<double>
        {
            private NavigationAndMotionProxy _parent;

            public SpeedMenuElementDataProvider(NavigationAndMotionProxy parent)
            {
                _parent = parent;
            }

            /// <summary>
            /// If listeners are already attached, the current InputStatus and IsManual are pushed
            /// at once; the parent event is then hooked. The path is stored but not read again in
            /// this class, and serviceProvider is not used.
            /// </summary>
            public void Subscribe(string parameterPath, IServiceProvider serviceProvider)
            {
                _path = parameterPath;
                if (AttributeChangeEvent != null)
                {
                    AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    AttributeChangeEvent(_isManual, "IsManual");
                }
                // This is the navigation event inherited from the base class, the same one the
                // parent proxy handles, so each server update reaches this provider directly and
                // not through a timer.
                _parent.NotifyNavigationDataChanged += _parent_NotifyNavigationDataChanged;
            }

            /// <summary>
            /// The value is sent on every update, but attributes are sent only when validity or
            /// manual state changes from the cached flags.
            /// </summary>
            void _parent_NotifyNavigationDataChanged(NavigationDataWithTimeStamp obj)
            {
                if (ValueChangeEvent != null)
                {
                    // The second argument is the update's Filetime, passed through as the
                    // timestamp.
                    ValueChangeEvent(obj.NavigationData.SpeedValue.Value, obj.Time.Filetime);
                }
                // The flags are refreshed only while attribute listeners exist, so without
                // listeners they keep their old values and the first change seen afterwards is
                // measured against those.
                if (AttributeChangeEvent != null)
                {
                    // InputStatus is Ok only when the value is valid and replay is off; for
                    // example valid with replay on gives Invalid.
                    if (_isValid != obj.NavigationData.SpeedValue.IsValid)
                    {
                        _isValid = obj.NavigationData.SpeedValue.IsValid;
                        AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    }
                    if (_isManual != obj.NavigationData.ManualSpeedSetting.IsManual)
                    {
                        _isManual = obj.NavigationData.ManualSpeedSetting.IsManual;
                        AttributeChangeEvent(_isManual, "IsManual");
                    }
                }
            }
            public event DataProviderValueChanged<double> ValueChangeEvent;
            public event DataProviderAttributeChanged AttributeChangeEvent;

            /// <summary>
            /// These setters do nothing, so writes from the menu are dropped and the source stays
            /// read-only.
            /// </summary>
            public void Set(double value)
            {
                // Read only
            }
 
            public void Set(object value)
            {
                // Read only
            }

            public void SetAttribute(string name, object value)
            {
                // Read only
            }

            /// <summary>
            /// Tells the menu the value type is double, matching the type the value event sends.
            /// </summary>
            public Type ElementType
            {
                get { return typeof(double); }
            }

            private string _path = string.Empty;

            /// <summary>
            /// _isValid starts true and _isManual false, so the first update that reports invalid
            /// or manual data raises an attribute change.
            /// </summary>
            private bool _isValid = true;
            private bool _isManual;
            private bool _replay;

            /// <summary>
            /// Changing replay recomputes InputStatus from the cached validity; setting the same
            /// value again raises nothing.
            /// </summary>
            public bool Replay
            {
                get { return _replay; }
                set
                {
                    if (value != _replay)
                    {
                        _replay = value;
                        if (AttributeChangeEvent != null)
                        {
                            AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Heading counterpart of the speed source, reading HeadingValue and ManualHeadingSetting
        /// from each navigation update.
        /// </summary>
        internal class HeadingMenuElementDataProvider : IMenuElementDataSource<double>
        {
            private NavigationAndMotionProxy _parent;

            public HeadingMenuElementDataProvider(NavigationAndMotionProxy parent)
            {
                _parent = parent;
            }

            public void Subscribe(string parameterPath, IServiceProvider serviceProvider)
            {
                _path = parameterPath;
                if (AttributeChangeEvent != null)
                {
                    AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    AttributeChangeEvent(_isManual, "IsManual");
                }
                _parent.NotifyNavigationDataChanged += _parent_NotifyNavigationDataChanged;
            }

            /// <summary>
            /// Same rules as the speed handler: value on every update, attributes only on change
            /// and only while attribute listeners exist.
            /// </summary>
            void _parent_NotifyNavigationDataChanged(NavigationDataWithTimeStamp obj)
            {
                if (ValueChangeEvent != null)
                {
                    ValueChangeEvent(obj.NavigationData.HeadingValue.Value, obj.Time.Filetime);
                }
                if (AttributeChangeEvent != null)
                {
                    // Validity comes from HeadingValue.IsValid and is combined with replay as in
                    // the speed source.
                    if (_isValid != obj.NavigationData.HeadingValue.IsValid)
                    {
                        _isValid = obj.NavigationData.HeadingValue.IsValid;
                        AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    }
                    if (_isManual != obj.NavigationData.ManualHeadingSetting.IsManual)
                    {
                        _isManual = obj.NavigationData.ManualHeadingSetting.IsManual;
                        AttributeChangeEvent(_isManual, "IsManual");
                    }
                }
            }
            public event DataProviderValueChanged<double> ValueChangeEvent;
            public event DataProviderAttributeChanged AttributeChangeEvent;

            public void Set(double value)
            {
                // Read only
            }

            public void Set(object value)
            {
                // Read only
            }

            public void SetAttribute(string name, object value)
            {
                // Read only
            }

            public Type ElementType
            {
                get { return typeof(double); }
            }

            private string _path = string.Empty;

            private bool _isValid = true;
            private bool _isManual;
            private bool _replay;

            public bool Replay
            {
                get { return _replay; }
                set
                {
                    if (value != _replay)
                    {
                        _replay = value;
                        if (AttributeChangeEvent != null)
                        {
                            AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draft counterpart of the speed source, driven by draft sensor updates rather than
        /// navigation updates.
        /// </summary>
        internal class DraftMenuElementDataProvider : IMenuElementDataSource<double>
        {
            private NavigationAndMotionProxy _parent;

            public DraftMenuElementDataProvider(NavigationAndMotionProxy parent)
            {
                _parent = parent;
            }

            public void Subscribe(string parameterPath, IServiceProvider serviceProvider)
            {
                _path = parameterPath;
                if (AttributeChangeEvent != null)
                {
                    AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    AttributeChangeEvent(_isManual, "IsManual");
                }
                // Uses this class's own event, whose add accessor calls the handler at once with
                // the cached draft data, so the value and attribute events can fire during
                // Subscribe.
                _parent.NotifyDraftSensorDataChanged += _parent_NotifyDraftSensorDataChanged;
            }

            /// <summary>
            /// Reads DraftValue and ManualDraftSetting straight from the draft record, with the
            /// same change-only attribute rule.
            /// </summary>
            void _parent_NotifyDraftSensorDataChanged(DraftSensorDataWithTimeStamp obj)
            {
                if (ValueChangeEvent != null)
                {
                    ValueChangeEvent(obj.DraftValue.Value, obj.Time.Filetime);
                }
                if (AttributeChangeEvent != null)
                {
                    if (_isValid != obj.DraftValue.IsValid)
                    {
                        _isValid = obj.DraftValue.IsValid;
                        AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    }
                    if (_isManual != obj.ManualDraftSetting.IsManual)
                    {
                        _isManual = obj.ManualDraftSetting.IsManual;
                        AttributeChangeEvent(_isManual, "IsManual");
                    }
                }
            }
            public event DataProviderValueChanged<double> ValueChangeEvent;
            public event DataProviderAttributeChanged AttributeChangeEvent;

            public void Set(double value)
            {
                // Read only
            }

            public void Set(object value)
            {
                // Read only
            }

            public void SetAttribute(string name, object value)
            {
                // Read only
            }

            public Type ElementType
            {
                get { return typeof(double); }
            }

            private string _path = string.Empty;

            private bool _isValid = true;
            private bool _isManual;
            private bool _replay;

            public bool Replay
            {
                get { return _replay; }
                set
                {
                    if (value != _replay)
                    {
                        _replay = value;
                        if (AttributeChangeEvent != null)
                        {
                            AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Latitude source; its validity and manual state come from the surface-position flags, not
        /// from a value wrapper.
        /// </summary>
        internal class LatitudeMenuElementDataProvider : IMenuElementDataSource<double>
        {
            private NavigationAndMotionProxy _parent;

            public LatitudeMenuElementDataProvider(NavigationAndMotionProxy parent)
            {
                _parent = parent;
            }

            public void Subscribe(string parameterPath, IServiceProvider serviceProvider)
            {
                _path = parameterPath;
                if (AttributeChangeEvent != null)
                {
                    AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    AttributeChangeEvent(_isManual, "IsManual");
                }
                _parent.NotifyNavigationDataChanged += _parent_NotifyNavigationDataChanged;
            }

            void _parent_NotifyNavigationDataChanged(NavigationDataWithTimeStamp obj)
            {
                if (ValueChangeEvent != null)
                {
                    ValueChangeEvent(obj.NavigationData.Position.SurfacePosition.Latitude, obj.Time.Filetime);
                }
                if (AttributeChangeEvent != null)
                {
                    // Latitude and longitude share IsValidSurfacePosition and
                    // IsManualSurfacePosition, so both sources change status together on the same
                    // update.
                    if (obj.NavigationData.Position.IsValidSurfacePosition != _isValid)
                    {
                        _isValid = obj.NavigationData.Position.IsValidSurfacePosition;
                        AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    }
                    if (obj.NavigationData.Position.IsManualSurfacePosition != _isManual)
                    {
                        _isManual = obj.NavigationData.Position.IsManualSurfacePosition;
                        AttributeChangeEvent(_isManual, "IsManual");
                    }
                }
            }
            public event DataProviderValueChanged<double> ValueChangeEvent;
            public event DataProviderAttributeChanged AttributeChangeEvent;

            public void Set(double value)
            {
                // Read only
            }

            public void Set(object value)
            {
                // Read only
            }

            public void SetAttribute(string name, object value)
            {
                // Read only
            }

            public Type ElementType
            {
                get { return typeof(double); }
            }

            private string _path = string.Empty;

            private bool _isValid = true;
            private bool _isManual;
            private bool _replay;

            public bool Replay
            {
                get { return _replay; }
                set
                {
                    if (value != _replay)
                    {
                        _replay = value;
                        if (AttributeChangeEvent != null)
                        {
                            AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                        }
                    }
                }
            }
        }
 
        /// <summary>
        /// Longitude counterpart of the latitude source, reading SurfacePosition.Longitude.
        /// </summary>
        internal class LongitudeMenuElementDataProvider : IMenuElementDataSource<double>
        {
            private NavigationAndMotionProxy _parent;

            public LongitudeMenuElementDataProvider(NavigationAndMotionProxy parent)
            {
                _parent = parent;
            }

            public void Subscribe(string parameterPath, IServiceProvider serviceProvider)
            {
                _path = parameterPath;
                if (AttributeChangeEvent != null)
                {
                    AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    AttributeChangeEvent(_isManual, "IsManual");
                }
                _parent.NotifyNavigationDataChanged += _parent_NotifyNavigationDataChanged;
            }

            void _parent_NotifyNavigationDataChanged(NavigationDataWithTimeStamp obj)
            {
                if (ValueChangeEvent != null)
                {
                    ValueChangeEvent(obj.NavigationData.Position.SurfacePosition.Longitude, obj.Time.Filetime);
                }
                if (AttributeChangeEvent != null)
                {
                    // Same validity and manual flags as latitude, compared against this source's
                    // own cached copies.
                    if (_isValid != obj.NavigationData.Position.IsValidSurfacePosition)
                    {
                        _isValid = obj.NavigationData.Position.IsValidSurfacePosition;
                        AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                    }
                    if (_isManual != obj.NavigationData.Position.IsManualSurfacePosition)
                    {
                        _isManual = obj.NavigationData.Position.IsManualSurfacePosition;
                        AttributeChangeEvent(_isManual, "IsManual");
                    }
                }
            }
            public event DataProviderValueChanged<double> ValueChangeEvent;
            public event DataProviderAttributeChanged AttributeChangeEvent;

            public void Set(double value)
            {
                // Read only
            }

            public void Set(object value)
            {
                // Read only
            }

            public void SetAttribute(string name, object value)
            {
                // Read only
            }

            public Type ElementType
            {
                get { return typeof(double); }
            }

            private string _path = string.Empty;

            private bool _isValid = true;
            private bool _isManual;
            private bool _replay;

            public bool Replay
            {
                get { return _replay; }
                set
                {
                    if (value != _replay)
                    {
                        _replay = value;
                        if (AttributeChangeEvent != null)
                        {
                            AttributeChangeEvent(_isValid && !_replay ? InputStatus.Ok : InputStatus.Invalid, "InputStatus");
                        }
                    }
                }
            }
        }
    }
}

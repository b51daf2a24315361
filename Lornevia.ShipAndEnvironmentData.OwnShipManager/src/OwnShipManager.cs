/*
 * Keeps the own-ship model in one component: vessel via points, transducers, environment,
 * navigation, motion and the cable counter, water level, drop keel, remote control and sound
 * velocity profile devices, all exposed through many interfaces. OnLoadConfiguration reads the
 * application config, OnStart starts the timers and devices, OnStop removes timer callbacks and
 * disposes the timers, and OnReleaseServices unhooks handlers. A change of operation mode switches
 * every device between replay and live, and the return to live reloads transducers and sensors
 * from the config. GetPingInfo builds a ping from navigation, the towed transducer, the
 * transducer-to-vessel matrix, the environment and motion. Replay pings flow the other way,
 * through HandleNewPingInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.OwnShip;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Dataset;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Timers;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.SensorConfigInfos;
using Lornevia.CommonAndInterfaces.Interop.TransceiverManagement;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public partial class OwnShipManager : ParameterProviderComponent, 
        INavigationAndMotion, IPhysicalConfiguration, IOwnShipManager, 
        IOwnShipSubscription, IEnvironmentCalculations, IOwnShipManagerM, IOwnshipUtility, 
        IOwnShipSensorInfo, IPersistStateDN, IOwnShipConfiguration, IOwnShipManagerConfigurationReplay, 
        IOwnShipTransducerConfiguration, IOwnShipTransducerDepth
    {
        /// <summary>
        /// The value is also persisted. SaveState_r writes it as "OwnShipHistoryLength", and
        /// LoadState_r reads it straight into the backing field, which skips this setter and so
        /// raises no NavigationHistoryLineLengthInMinutesChanged.
        /// </summary>
        public int VisibleTrackLineHistoryLengthInMinutes
        {
            get { return _ownShipHistoryLineLengthInMinutes; }
            set
            {
                // The event fires on every assignment, even one that repeats the current value. It
                // is raised after the field is updated, so a handler that reads the getter sees
                // the new length.
                _ownShipHistoryLineLengthInMinutes = value;

                if (NavigationHistoryLineLengthInMinutesChanged != null)
                    NavigationHistoryLineLengthInMinutesChanged(value);
            }
        }

        /// <summary>
        /// Bit mask tested against persistStateFlag. When bit 1 is set, LoadState_r skips both the
        /// history length and all child states: flag 3 loads nothing, while flag 2 loads
        /// everything. SaveState_r does not test it and only passes the flag on.
        /// </summary>
        private const int PersistStateFlagSave = 1;

        /// <summary>
        /// _debug_ValueChanged copies a changed value of this parameter into navigation's Debug
        /// setting, and does nothing while navigation is null.
        /// </summary>
        private readonly IntParameter _debug;
        private readonly IntParameter _debugFlag;
        /// <summary>
        /// Backs VisibleTrackLineHistoryLengthInMinutes and is the value stored under
        /// "OwnShipHistoryLength" in the persisted state.
        /// </summary>
        private int _ownShipHistoryLineLengthInMinutes;
        /// <summary>
        /// Owns the via points that are looked up by name throughout, the reference point read by
        /// GetShipData, and the track line history. Whether a "TransducerOrigo" via point exists
        /// decides which installation drives the transducer matrix.
        /// </summary>
        private readonly Vessel _vessel;
        /// <summary>
        /// The single environment used for depth, sound speed, ping info and parameter routing.
        /// _environmentList is what start, stop, release and GetChildren iterate.
        /// </summary>
        private readonly Environment _environment;
        private readonly List<Environment> _environmentList;
        /// <summary>
        /// Supplies the navigation part of every ping and stores most of the manual settings and
        /// current source names exposed below.
        /// </summary>
        private readonly Navigation _navigation;
        /// <summary>
        /// Telegram map handed to the dynamic sensor manager on every sensor change and to sensor
        /// config info on start.
        /// </summary>
        private readonly ITelegramUsageMapComponent _telegrams;
        /// <summary>
        /// Order is significant: index 0 is the reference transducer for depth coupling,
        /// installation events and replay offsets. Saving writes the list in this order, so the
        /// same transducer is first again after reloading.
        /// </summary>
        private readonly List<Transducer> _transducers;
        /// <summary>
        /// The OperationModeChanged event of this class adds and removes handlers directly on this
        /// observer. OnStop unhooks OnOperationModeChanged and then terminates the observer.
        /// </summary>
        private readonly OperationControlObserver _operationControlObserver;
        /// <summary>
        /// Opened on the ping info dataset when replay starts and closed when replay ends.
        /// </summary>
        private readonly DatasetSubscriber<IPingInfoDataset> _datasetSubscriber;
        private readonly MotionData _motionData;
        /// <summary>
        /// Answers the Available...Sources strings. It is initialised in OnStart with the
        /// telegrams, navigation and integrator.
        /// </summary>
        private readonly SensorConfigInfo _sensorConfigInfo;
        /// <summary>
        /// Not readonly. OnReleaseServices releases it and clears its Transducers property.
        /// </summary>
        private PhysicalConfigPublisher _physicalConfigPublisher;
        private readonly RemoteControl _remoteControl;
        /// <summary>
        /// May be null. Most callers either check it or go through IsDynamicSensorUsed.
        /// Configuration load and save reach it through a cast to
        /// IDynamicSensorManagerConfiguration.
        /// </summary>
        private readonly IDynamicSensorManager _dynamicSensorManager;
        private readonly CableCounter _cableCounter;
        private readonly WaterLevel _waterLevel;
        private readonly DropKeel _dropKeel;
        /// <summary>
        /// Resolves channel ids to transducers for GetTransducer and the position lookup, and
        /// computes depth below surface.
        /// </summary>
        private readonly TransducerDepths _transducerDepths;
        private readonly SoundVelocityProfile _soundVelocityProfile;
        /// <summary>
        /// Filled from the "AvailableTransducerMountings" and "AvailableTransducerOrientations"
        /// config keys with the enum members whose flags are true. The getters hand out these same
        /// list objects.
        /// </summary>
        private readonly List<Enum> _availableTransducerMountings;
        private readonly List<Enum> _availableTransducerOrientations;
        /// <summary>
        /// Transducer-to-vessel matrix, replaced on each CalculateTransducerMatrix call.
        /// GetPingInfo reads its Row4 translation, and the Array2VesselMatrix property returns it.
        /// </summary>
        private IMatrix _array2VesselMatrix;
        private IList<NotifyMotionDataDelegate> _motionDataDelegates;
        private IList<NotifyNavigationDataDelegate> _navigationDataDelegates;
        private const double NavUpdateInterval = 1.0;
        private const double MotionUpdateInterval = 0.01;
        /// <summary>
        /// SubscribeToNavigationData and SubscribeToMotionData add their subscriptions to these
        /// timers. OnStop disposes both timers and sets them to null.
        /// </summary>
        private CyclicTimer<NavigationDataWithTimeStamp> _navDataTimer;
        private InputTimer<MotionDataWithTimeStamp> _motionDataTimer;
        /// <summary>
        /// Maps each subscriber delegate to the wrapper callback registered on the timer.
        /// Unsubscribing can then pass that same wrapper to RemoveCallback. Each delegate has one
        /// entry.
        /// </summary>
        private readonly IDictionary<NotifyNavigationDataDelegate, ICallback<NavigationDataWithTimeStamp>> _navDataCallbacks;
        private readonly IDictionary<NotifyMotionDataDelegate, ICallback<MotionDataWithTimeStamp>> _motionDataCallbacks;
        /// <summary>
        /// Subscribers of the draft and bottom depth events. These are plain lists, so duplicates
        /// are allowed.
        /// </summary>
        private List<NotifyDraftSensorDataDelegate> _draftSensorDataDelegates;
        private List<NotifyBottomDepthDataDelegate> _bottomDepthDataDelegates;
        /// <summary>
        /// Translate equipment types into via point names. A type without an entry makes the get
        /// methods return null and the set methods do nothing.
        /// </summary>
        private IDictionary<OffsetEquipmentType, string> _offsetEquipmentNames;
        private IDictionary<RotateableEquipmentType, string> _rotatableEquipmentNames;
        /// <summary>
        /// Source names saved on entry to replay and written back on return by
        /// SetNavigationSources.
        /// </summary>
        private string _previousCurrentHeadingSource;
        private string _previousCurrentPositionSource;
        private string _previousCurrentSpeedSource;
        private string _previousCurrentVesselDepthSource;
        private string _previousCurrentEchoDepthSource;
        /// <summary>
        /// Converts a transducer offset into latitude and longitude in GetPositionForTransducer.
        /// </summary>
        private readonly IPositionTransform _positionTransform;
        /// <summary>
        /// Read from "ApplyInducedHeave" during configuration load and exposed unchanged through
        /// ApplyInducedHeave.
        /// </summary>
        private bool _applyInducedHeave;
        /// <summary>
        /// Chooses the lookup in GetTransducer: through transducer depths when true, by custom name
        /// when false.
        /// </summary>
        private bool _isTransducerConfigurationAvailable;

        /// <summary>
        /// Passes null for all three arguments of the other constructor.
        /// </summary>
        public OwnShipManager() : this(null, null, null)
        {
        }

        /// <summary>
        /// Copies the listed properties into a new Transducer, and that new instance, not the
        /// argument, is what gets stored. Unlike the configuration load path, this method acquires
        /// no services for the new instance.
        /// </summary>
        public void AddTransducer(ITransducer2 transducer, bool save)
        {
            var transducerInstance = new Transducer
            { 
                Name = transducer.Name,
                CustomName = transducer.CustomName,
                SerialNumber = transducer.SerialNumber,
                Mounting = transducer.Mounting,
                XOffset = transducer.XOffset,
                YOffset = transducer.YOffset,
                ZOffset = transducer.ZOffset,
                XRotation = transducer.XRotation,
                YRotation = transducer.YRotation,
                ZRotation = transducer.ZRotation,
                Orientation = transducer.Orientation
            };
            _transducers.Add(transducerInstance);
            transducerInstance.InstantiateConfiguration();
            // With save set, SaveTransducersConfiguration writes the whole list to the config
            // storage. It deletes the stored entries and rewrites all of them, not just the new
            // one.
            if (save)
            {
                SaveTransducersConfigurationToConfig();
            }
            // Raised whether or not the change was saved.
            if (TransducerListChanged != null)
            {
                TransducerListChanged(this, new EventArgs());
            }
        }

        public void RemoveTransducer(ITransducer2 transducer, bool save)
        {
            // An argument that is not a Transducer becomes null after the cast, and nothing is
            // removed. The save and the TransducerListChanged event still happen.
            _transducers.Remove(transducer as Transducer);

            if (save)
            {
                SaveTransducersConfigurationToConfig();
            }
            if (TransducerListChanged != null)
            {
                TransducerListChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Builds a new list on each call. Its elements are the stored Transducer objects, so
        /// changing one through the interface changes the manager's transducer.
        /// </summary>
        public List<ITransducer2> GetAvailableTransducers()
        {
            return _transducers.OfType<ITransducer2>().ToList();
        }

        /// <summary>
        /// In replay the configuration counts as available only if at least one transducer was
        /// read, which decides how GetTransducer looks channels up.
        /// </summary>
        public void LoadTransducersConfigurationFromReplay(IHierarchicalParameterStg stg)
        {
            LoadTransducersConfiguration(stg);
            // Loading appends to the existing list, so this count includes any transducers already
            // present. LoadReplayTransducerConfiguration clears the list first, so there only the
            // replay entries count.
            _isTransducerConfigurationAvailable = _transducers.Count > 0;
        }

        /// <summary>
        /// Configuration from the application config is always treated as available, even when it
        /// holds no transducers.
        /// </summary>
        public void LoadTransducersConfigurationFromConfig()
        {
            LoadTransducersConfiguration(ConfigStg);
            _isTransducerConfigurationAvailable = true;
        }
        /// <summary>
        /// Appends the transducers found under "Transducers" to the current list without clearing
        /// it; callers that want a fresh list clear it first. A null storage leaves the transducer
        /// list and both availability lists unchanged.
        /// </summary>
        public void LoadTransducersConfiguration(IHierarchicalParameterStg stg)
        {
            if (null != stg)
            {
                var paramStg = new ParamStg(stg);
                // The mounting list is cleared only when the key exists; without it the previous
                // list stays in force.
                if (paramStg.EnterKey("AvailableTransducerMountings"))
                { 
                    _availableTransducerMountings.Clear();
                    // Every enum member is looked up by its name and counts as available only when
                    // its flag reads true; a missing flag defaults to false.
                    foreach (enumTransducerMounting mouning in Enum.GetValues(typeof(enumTransducerMounting)))
                    {
                        if (paramStg.GetBoolValue(mouning.ToString(), false))
                        {
                            _availableTransducerMountings.Add(mouning);
                        }
                    }
                    paramStg.LeaveKey();
                }
                // Orientations follow the same rule as mountings but independently, so one list
                // can be replaced while the other keeps its earlier contents.
                if (paramStg.EnterKey("AvailableTransducerOrientations"))
                {
                    _availableTransducerOrientations.Clear();
                    foreach (enumTransducerOrientation orientation in Enum.GetValues(typeof(enumTransducerOrientation)))
                    {
                        if (paramStg.GetBoolValue(orientation.ToString(), false))
                        {
                            _availableTransducerOrientations.Add(orientation);
                        }
                    }
                    paramStg.LeaveKey();
                }
                // NavigateDown moves the storage cursor itself, so the NavigateUp below must run
                // before any further use of stg by the caller.
                if (stg.NavigateDown("Transducers"))
                {
                    // Only storages that also implement IHierarchicalParameterStg2 are read; any
                    // other storage yields no transducers even when "Transducers" exists.
                    var hierarchy = stg as IHierarchicalParameterStg2;
                    if (null != hierarchy)
                    {
                        // Each sub-storage is read by a new Transducer. The list is materialised
                        // so its count can be checked before iterating.
                        var boardStgs = hierarchy.GetSubStoragesByName("Transducer").ToList();
                        // Named "Transducer" sub-storages take priority; the unnamed sub-storage
                        // walk below runs only when none of them exist.
                        if (boardStgs.Count > 0)
                        {
                            foreach (var con in boardStgs)
                            {
                                var connector = new Transducer();
                                // A transducer whose configuration fails to load is dropped
                                // silently, so the list may be shorter than the number of stored
                                // entries.
                                if (connector.LoadConfiguration(con as IHierarchicalParameterStg))
                                {
                                    // Services are acquired only once an integrator exists;
                                    // transducers loaded before that have none until acquired
                                    // elsewhere.
                                    if (null != Integrator)
                                        connector.AcquireServices(Integrator);
                                    _transducers.Add(connector);
                                }
                            }
                        }
                        else
                        {
                            // In the fallback, every child of "Transducers" is read through Clone
                            // by its name, whatever that name is, and each child must load
                            // successfully to be kept.
                            foreach (string con in stg.GetSubStgs())
                            {
                                var connector = new Transducer();
                                if (connector.LoadConfiguration(stg.Clone(con)))
                                {
                                    if (null != Integrator)
                                        connector.AcquireServices(Integrator);
                                    _transducers.Add(connector);
                                }
                            }
                        }                        
                    }
                    // Runs once whether or not the storage was hierarchical, and returns the
                    // cursor to the level the caller passed in.
                    stg.NavigateUp();
                }
            }
        }

        /// <summary>
        /// Replay saving and config saving share SaveTransducersConfiguration and differ only in
        /// the target storage.
        /// </summary>
        public void SaveTransducersConfigurationToReplay(IHierarchicalParameterStg stg)
        {
            SaveTransducersConfiguration(stg);
        }

        public void SaveTransducersConfigurationToConfig()
        {
            SaveTransducersConfiguration(ConfigStg);
        }

        /// <summary>
        /// The storage must implement IHierarchicalParameterStg3; the cast result is not checked
        /// before use.
        /// </summary>
        public void SaveTransducersConfiguration(IHierarchicalParameterStg stg)
        {
            var storage = stg as IHierarchicalParameterStg3;
            // When NavigateDown returns false, nothing is written.
            if (storage.NavigateDown("Transducers"))
            {
                // All existing sub-storages under "Transducers" are deleted first, so saving
                // rewrites the whole list rather than merging into it.
                storage.DeleteSubStorage("*");
                // Marks the node so a later merge adds the written tree as a whole.
                storage.SetValue("MergeOperation", "AddNodeTree");

                // Entries are written in list order, so the reference transducer at index 0 comes
                // first again when the list is loaded.
                foreach (var connector in _transducers)
                {
                    // A transducer whose storage cannot be appended is skipped without error, so
                    // the saved list may be shorter than _transducers.
                    if (storage.AppendStorageAndNavigateInto("Transducer"))
                    {
                        connector.SaveConfiguration(storage as IHierarchicalParameterStg);
                        // Steps back to the "Transducers" node so the next append creates a
                        // sibling rather than a nested entry.
                        storage.NavigateUp();
                    }
                }
                // Returns the cursor to the level the caller passed in.
                storage.NavigateUp();
            }
        }

        /// <summary>
        /// Unhooks the same handler that ConnectInstallationParametersChangedEvent attached: the
        /// "TransducerOrigo" via point when it exists, otherwise the first transducer. The unhook
        /// must run before the list is cleared, or the first transducer can no longer be found.
        /// </summary>
        public void ClearTransducersConfiguration()
        {
            // Remove the active subscriptions for transducers
            if (_vessel.ViaPoints.ContainsKey("TransducerOrigo"))
            {
                _vessel.ViaPoints["TransducerOrigo"].Installation.InstallationUpdateEvent -= OwnShipManager_TransducerOrigoChanged;
            }          
            else
            {
                var transducer = _transducers.FirstOrDefault();
                if (transducer != null)
                {
                    transducer.InstallationParametersChanged -= OwnShipManager_InstallationParametersChanged;
                }                
            }

            // Every transducer releases its services before the list is emptied.
            foreach (var connector in _transducers)
            {
                connector.ReleaseServices();
            }
            // The list is emptied last. The available mounting and orientation lists are not
            // touched.
            _transducers.Clear();
        }


        /// <summary>
        /// Returns the live list, not a copy, so a caller that changes it changes the manager's
        /// state.
        /// </summary>
        public List<Enum> GetAvailableTransducerMountings()
        {
            return _availableTransducerMountings;
        }
        public List<Enum> GetAvailableTransducerOrientations()
        {
            // Like the mountings getter, this returns the stored list itself.
            return _availableTransducerOrientations;
        }

        /// <summary>
        /// Only used with dynamic sensors; otherwise the replay data is ignored and the current
        /// transducers stay.
        /// </summary>
        public void LoadReplayTransducerConfiguration(object ppIUnkEnum)
        {
            if (IsDynamicSensorUsed())
            {
                // Unhooks the installation handler, releases services and empties the list before
                // the replay transducers are appended.
                ClearTransducersConfiguration();

                // A storage that does not implement IHierarchicalParameterStg reaches the loader
                // as null, which leaves the list empty after the clear above.
                var hr = ppIUnkEnum as IHierarchicalParameterStg;
                LoadTransducersConfigurationFromReplay(hr);
            }
        }

        /// <summary>
        /// Writes into a fresh, empty XML document so the result holds only the transducer list.
        /// </summary>
        public void SaveReplayTransducerConfiguration(out object ppIUnkEnum)
        {
            const string emptyApplicationConfiguration = "<ApplicationConfiguration/>";

            var storage = XmlStructuredStorage.CreateFromString(emptyApplicationConfiguration);
            SaveTransducersConfiguration(storage);
            // The caller receives the XML storage object itself as the out value.
            ppIUnkEnum = storage;
        }
        #region IOwnShipManagerConfigurationReplay members
        /// <summary>
        /// Each of these helpers loads one sub-device from its own child node; a null replay
        /// storage is still passed on so the device can fall back to its defaults.
        /// </summary>
        private void LoadReplaySensorConfigurationRemoteControl(IHierarchicalParameterStg storage)
        {
            if (_remoteControl != null)
            {
                // Reads the "RemoteControl" child, the same child name LoadSensorsConfiguration
                // uses for this device.
                if (null != storage) storage = storage.Clone("RemoteControl");
                _remoteControl.LoadConfiguration(storage);
            }
        }

        private void LoadReplaySensorConfigurationCableCounter(IHierarchicalParameterStg storage)
        {
            if (_cableCounter != null)
            {
                // Same pattern with the "CableCounter" child. Without the device, the storage is
                // left untouched.
                if (null != storage) storage = storage.Clone("CableCounter");
                _cableCounter.LoadConfiguration(storage);
            }
        }

        private void LoadReplaySensorConfigurationWaterLevel(IHierarchicalParameterStg storage)
        {
            if (_waterLevel != null)
            {
                // Same pattern with the "WaterLevel" child.
                if (null != storage) storage = storage.Clone("WaterLevel");
                _waterLevel.LoadConfiguration(storage);
            }
        }

        private void LoadReplaySensorConfigurationDropKeel(IHierarchicalParameterStg storage)
        {
            if (_dropKeel != null)
            {
                // Same pattern with the "DropKeel" child.
                if (null != storage) storage = storage.Clone("DropKeel");
                _dropKeel.LoadConfiguration(storage);
            }
        }

        private void LoadReplaySensorConfigurationSoundVelocityProfile(IHierarchicalParameterStg storage)
        {
            if (_soundVelocityProfile != null)
            {
                if (null != storage) storage = storage.Clone("SoundVelocityProfile");
                // Calls LoadDynamicConfiguration, the same call LoadSensorsConfiguration makes for
                // this device, whereas OnLoadConfiguration calls LoadConfiguration.
                _soundVelocityProfile.LoadDynamicConfiguration(storage);
            }
        }

        /// <summary>
        /// A missing storage or flag turns manual speed off and resets the manual value to 0; both
        /// setters raise ManualSpeedSettingChanged.
        /// </summary>
        private void LoadReplaySensorConfigurationSpeed(IHierarchicalParameterStg storage)
        {
            if (_navigation != null)
            {
                // Read from the root of the replay storage, not from a child node. Example:
                // IsManualSpeed true with ManualSpeed 4.5 raises ManualSpeedSettingChanged twice,
                // first with flag true and the old manual value, then with 4.5.
                IsManualSpeed = storage?.GetValue("IsManualSpeed", false) ?? false;
                // When manual speed is off, the stored value is not read and 0 is written instead.
                ManualSpeed = IsManualSpeed ? storage?.GetValue("ManualSpeed", 0.0) ?? 0.0 : 0;
            }
        }
        /// <summary>
        /// _navigation is dereferenced without a null check here, unlike
        /// LoadReplaySensorConfigurationSpeed.
        /// </summary>
        private void LoadReplaySensorConfigurationDistanceLog(IHierarchicalParameterStg storage)
        {
            if (_navigation.DistanceLog != null)
            {
                if (null != storage) storage = storage.Clone("DistanceLog");
                _navigation.DistanceLog.LoadReplayConfiguration(storage);
                // The dynamic sensor manager is non-null here. The only caller runs this inside
                // IsDynamicSensorUsed, which returns false when there is no manager.
                var configuredDistanceLog =_dynamicSensorManager.ConfiguredSensorList.FirstOrDefault(sens => sens.SensorType == "DistanceLog");
                var availableDistanceLog = _dynamicSensorManager.AvailableSensorList.FirstOrDefault(sens => sens.SensorType == "DistanceLog");

                // If the replay holds an available distance log that is not yet configured, one is
                // configured on the fly with fixed port and name values and is not saved.
                if (availableDistanceLog != null && configuredDistanceLog == null)
                {
                    configuredDistanceLog = new ConfiguredSensor()
                    {
                        SensorType = "DistanceLog",
                        Port = "Lan Port 1",
                        CustomName = "DistanceLog",
                        SensorBase = availableDistanceLog
                    };
                    // Passes no telegram configuration and save false. The add goes through the
                    // same unsubscribe, rebuild and resubscribe cycle as any other add.
                    AddConfiguredSensor(configuredDistanceLog, null, false);
                }
            }
        }

        /// <summary>
        /// Sensor order matters: configured sensors are added first, then the per-device settings
        /// are read, and speed comes last so it applies after the distance log is set up.
        /// </summary>
        public void LoadReplaySensorConfiguration(object ppIUnkEnum)
        {
            if (IsDynamicSensorUsed())
            {
                // Clears first because AddConfiguredSensor adds to the existing set.
                ClearSensorsConfiguration();

                var dynamicManagerConfig = _dynamicSensorManager as IDynamicSensorManagerConfiguration;
                if (null != dynamicManagerConfig)
                {
                    // A storage that does not implement IHierarchicalParameterStg2 reaches every
                    // loader as null.
                    var hier = ppIUnkEnum as IHierarchicalParameterStg2;
                    // A null result skips the sensor adds, but the device settings below are still
                    // read from the same storage.
                    var configList = dynamicManagerConfig.LoadSensorConfigurationFromReplay(hier);
                    if (null != configList)
                    {
                        foreach (var configuredSensor in configList)
                        {
                            AddConfiguredSensor(configuredSensor, null, false);
                        }
                    }
                    // The devices read their replay settings only after all configured sensors are
                    // in place.
                    LoadReplaySensorConfigurationRemoteControl(hier);
                    LoadReplaySensorConfigurationCableCounter(hier);
                    LoadReplaySensorConfigurationWaterLevel(hier);
                    LoadReplaySensorConfigurationDropKeel(hier);
                    LoadReplaySensorConfigurationSoundVelocityProfile(hier);
                    LoadReplaySensorConfigurationDistanceLog(hier);
                    LoadReplaySensorConfigurationSpeed(hier);
                }
            }
        }

        /// <summary>
        /// The output is always a new document; without a dynamic sensor manager it stays the empty
        /// root element.
        /// </summary>
        public void SaveReplaySensorConfiguration(out object ppIUnkEnum)
        {
            const string emptyApplicationConfiguration = "<ApplicationConfiguration/>";

            var xml = XmlStructuredStorage.CreateFromString(emptyApplicationConfiguration);

            var dynamicManagerConfig = _dynamicSensorManager as IDynamicSensorManagerConfiguration;            
            if (null != dynamicManagerConfig)
            {
                // The manager writes its sensor list into the new document; this method saves no
                // device settings.
                dynamicManagerConfig.SaveSensorConfigurationToReplay(xml);
            }

            ppIUnkEnum = xml;
        }
        #endregion

        private void _debug_ValueChanged(int parameterValue, ulong time)
        {
            if (null != _navigation)
                _navigation.Debug = parameterValue;
        }

        private void MotionDataMotionDataEvent(object sender, MotionDataEventArgs e)
        {

        }

        /// <summary>
        /// Transducer 0 is the reference transducer: its Z offset sets the environment's transducer
        /// depth, and later changes to that offset keep the depth in step.
        /// </summary>
        private void InitializeTransducerParameters()
        {
            foreach (var con in _transducers)
            { 
                con.InitializeTransducerParameters();
            }
            // Parameters are initialised for all transducers even when no environment exists; only
            // the depth coupling is skipped.
            if (null == _environment)
                return;

            if (_transducers.Count > 0)
            {
                // Only the first transducer's Z offset is used, whatever the other transducers
                // hold.
                _environment.TransducerDepth = _transducers[0].Location.Installation.OffsetZ;
            }
            // The handler is added on every call with no matching removal shown, so repeated
            // calls, such as each change to Local or Playback, leave several subscriptions that
            // all write the same depth.
            if (_transducers.Count >= 1)
            {
                _transducers[0].Location.Installation.OffsetZ.ParameterValueChanged += OffsetZ_ParameterValueChanged;
            }
        }

        /// <summary>
        /// The matrix source is the "TransducerOrigo" via point when present, otherwise the first
        /// transducer; ClearTransducersConfiguration and OnReleaseServices rely on this same choice
        /// to unhook.
        /// </summary>
        private void ConnectInstallationParametersChangedEvent()
        {
            Installation installation = null;

            // The via point takes precedence even when transducers exist, and in that case only
            // its update event is hooked.
            if (_vessel.ViaPoints.ContainsKey("TransducerOrigo"))
            {
                installation = _vessel.ViaPoints["TransducerOrigo"].Installation;
                _vessel.ViaPoints["TransducerOrigo"].Installation.InstallationUpdateEvent += OwnShipManager_TransducerOrigoChanged;
            }
            else // navigate to the first Transducer
            {
                var transducer = _transducers.FirstOrDefault();
                if (transducer != null)
                {
                    installation = transducer.Location.Installation;
                    transducer.InstallationParametersChanged += OwnShipManager_InstallationParametersChanged;
                }
            }

            // Get initial installation values
            if (installation != null)
            {
                // Builds the matrix once from the current values so it is valid before any change
                // event. With neither a via point nor a transducer, the matrix keeps its previous
                // value.
                CalculateTransducerMatrix(installation.AlphaX, installation.AlphaY, installation.AlphaZ, installation.OffsetX, installation.OffsetY, installation.OffsetZ);
            }
        }

        /// <summary>
        /// Order of the children: environments, transducers, the vessel, then sensor info when
        /// present.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            var children = new List<object>();

            // Null lists are skipped, while the vessel is added unconditionally.
            if (null != _environmentList)
                children.AddRange(_environmentList);

            if (null != _transducers)
                children.AddRange(_transducers);

            children.Add(_vessel);

            if (null != _sensorConfigInfo)
                children.Add(_sensorConfigInfo);

            return children;
        }

        /// <summary>
        /// Called for each ping info dataset while subscribed in replay mode.
        /// </summary>
        internal void NewDatasetCallback(IPingInfoDataset pingInfoDataset)
        {
            SPingInfo pingInfo;
            // The dataset fills a local struct, which is then handled exactly like a ping passed
            // to SetPingInfo.
            pingInfoDataset.GetPingInfo(out pingInfo);
            HandleNewPingInfo(pingInfo);
        }

        /// <summary>
        /// Replay data drives navigation, environment, transducer offset and motion from the
        /// recorded ping.
        /// </summary>
        private void HandleNewPingInfo(SPingInfo pingInfo)
        {
            // Navigation and environment take their values first; each is skipped while null.
            if (null != _navigation)
                _navigation.HandleNewPingInfo(pingInfo);
            if (null != _environment)
                _environment.HandleNewPingInfo(pingInfo);

            // Update offset for transducer with new ShipTransducerOffset
            if (_vessel.ViaPoints.ContainsKey("TransducerOrigo"))
            {
                // With a via point, the recorded offset goes to that via point. Otherwise
                // transducer 0 handles the ping and the other transducers keep their values.
                _vessel.ViaPoints["TransducerOrigo"].Installation.UpdateOffset(pingInfo.TransducerOffsetX, pingInfo.TransducerOffsetY, pingInfo.TransducerOffsetZ);
            }
            else
            {
                if (_transducers != null && _transducers.Count > 0)
                    _transducers[0].HandleNewPingInfo(pingInfo);
            }

            // Motion is set last, from the ping's time, roll, pitch, heave and heading.
            _motionData.SetMruFromPingInfo(pingInfo.PingTime, pingInfo.Roll, pingInfo.Pitch, pingInfo.Heave, pingInfo.Heading);
        }

        /// <summary>
        /// Called on entry to replay: it opens the ping info subscription and sets every
        /// sub-component to replay.
        /// </summary>
        private void OnOperationModeChangedReplay()
        {
            // The subscription opens before any device is switched to replay.
            _datasetSubscriber.OpenSubscription("TransceiverMgr.PingInfoDataset");
            _navigation.IsReplay = true;
            _motionData.IsReplay = true;
            _environment.IsReplay = true;
            _cableCounter.IsReplay = true;
            _waterLevel.IsReplay = true;
            _dropKeel.IsReplay = true;
            _remoteControl.IsReplay = true;
            _soundVelocityProfile.IsReplay = true;

            // Saves each transducer's live offset and rotation once, before replay data overwrites
            // them; an existing snapshot is kept, so entering replay twice never replaces the
            // original values.
            foreach (var connector in _transducers)
            {
                if (connector.Location.Installation.ReturnFromReplay == null)
                {
                    connector.Location.Installation.ReturnFromReplay = new Installation.ReturnFromReplayInstallationValues();
                    connector.Location.Installation.ReturnFromReplay.Offset = connector.Location.Installation.Offset;
                    connector.Location.Installation.ReturnFromReplay.Alpha = connector.Location.Installation.Alpha;
                }
            }
        }

        /// <summary>
        /// Reverse of the replay entry: the subscription closes, manual speed is turned off, and
        /// saved installation values go back to the transducers.
        /// </summary>
        private void OnOperationModeChangedNonReplay()
        {
            // The subscription closes before the devices leave replay.
            _datasetSubscriber.CloseSubscription();
            _navigation.IsReplay = false;
            _motionData.IsReplay = false;
            _environment.IsReplay = false;
            _cableCounter.IsReplay = false;
            _waterLevel.IsReplay = false;
            _dropKeel.IsReplay = false;
            _remoteControl.IsReplay = false;
            _soundVelocityProfile.IsReplay = false;

            // Goes through the property, so ManualSpeedSettingChanged is raised with the flag off.
            IsManualSpeed = false;

            foreach (var connector in _transducers)
            {
                // Transducers with no snapshot, for example those loaded after replay started,
                // keep their current values.
                if (connector.Location.Installation.ReturnFromReplay != null)
                {
                    // The offset is restored before the rotation. Clearing the snapshot afterwards
                    // lets the next entry to replay take a fresh one.
                    connector.Location.SetInstallationOffset(connector.Location.Installation.ReturnFromReplay.Offset);
                    connector.Location.SetInstallationAlpha(connector.Location.Installation.ReturnFromReplay.Alpha);
                    connector.Location.Installation.ReturnFromReplay = null;
                }
            }
        }
        
        /// <summary>
        /// Runs in two stages: the replay or live setup, then the sensor list rebuild and the
        /// notifications every component receives.
        /// </summary>
        private void OnOperationModeChanged(OperationMode newMode)
        {
            // Modes other than Replay, Local and Playback skip the switch, but still rebuild the
            // sensor lists and notify every component below.
            switch (newMode)

            {
                case OperationMode.Replay:
                    // The replay flags must be set before the navigation sources are switched to
                    // "Auto".
                    OnOperationModeChangedReplay();
                    SetNavigationSources(true);
                    break;

                case OperationMode.Local:
                case OperationMode.Playback:
                    // Going back to live reloads transducers and sensors from the config, which
                    // throws away anything replay loaded.
                    ClearTransducersConfiguration();
                    LoadTransducersConfigurationFromConfig();
                    // Parameters and depth coupling are set on the newly loaded instances before
                    // the matrix source is hooked.
                    InitializeTransducerParameters();
                    ConnectInstallationParametersChangedEvent();
                    // Sensors are cleared, then loaded one by one through AddConfiguredSensor, and
                    // each add raises SensorListChanged.
                    ClearSensorsConfiguration();
                    LoadSensorsConfiguration();

                    // Must run after the transducers are reloaded so the snapshot restore applies
                    // to the new instances; transducers without a snapshot are skipped.
                    OnOperationModeChangedNonReplay();
                    // Restores each saved source only where it still reads "Auto".
                    SetNavigationSources(false);
                    break;
            }

            // The motion location subscriptions are removed before the lists are reset and added
            // again after the rebuild, so none is left on a stale sensor.
            if (null != _dynamicSensorManager)
            {
                if (_dynamicSensorManager.IsDynamicSensorUsed())
                {
                    UnsubscribeToMotionLocationChange();
                    ResetListsAndEvents();
                    UpdateListsAndEvents();
                    SubscribeToMotionLocationChange();
                }
            }

            // _environment is called without a null check here, unlike the other components in
            // this list.
            _environment.ModeChanged(newMode);
            // The other components are notified only when present.
            _motionData?.ModeChanged(newMode);
            _dropKeel?.ModeChanged(newMode);
            _waterLevel?.ModeChanged(newMode);
            _cableCounter?.ModeChanged(newMode);
            _navigation?.ModeChanged(newMode);
            _soundVelocityProfile?.ModeChanged(newMode);
        }

        /// <summary>
        /// Load order matters: transducers must be loaded before InitializeTransducerParameters and
        /// ConnectInstallationParametersChangedEvent, and those must run before the dynamic sensor
        /// manager reads its part.
        /// </summary>
        protected override bool OnLoadConfiguration()
        {
            // Without a config storage nothing is read and the base load is not called.
            if (null == ConfigStg)
                return false;

            // Probes for the "Vessel" node, then steps back so that Clone starts from the parent.
            if (ConfigStg.NavigateDown("Vessel"))
            {
                ConfigStg.NavigateUp();
                ((IComponentRunControl)_vessel).LoadConfiguration(ConfigStg.Clone("Vessel"));
            }

            // NavigateDown calls below change the shared cursor; the later Clone calls work from
            // wherever that cursor ends up.
            ConfigStg.NavigateDown("Telegrams");
            // Traced as written, successful descents put the cursor at Telegrams, then at
            // Telegrams/PhysicalConfigurationPublisher, back at Telegrams, then at
            // Telegrams/Navigation.
            _telegrams.LoadConfiguration(ConfigStg);
            ConfigStg.NavigateDown("PhysicalConfigurationPublisher");
            _physicalConfigPublisher.LoadConfiguration(ConfigStg);
            ConfigStg.NavigateUp();
            ConfigStg.NavigateDown("Navigation");
            _navigation.LoadConfiguration(ConfigStg);
            // Transducers are read below the cursor's current position, and the configuration is
            // marked available.
            LoadTransducersConfigurationFromConfig();

            // Clone starts from the current cursor position, as every later Clone here does.
            _soundVelocityProfile.LoadConfiguration(ConfigStg.Clone("SoundVelocityProfile"));

            ConfigStg.NavigateDown("Environment");
            // This NavigateUp runs whether or not the NavigateDown before it succeeded.
            ConfigStg.NavigateUp();
            ((IComponentRunControl)_environment).LoadConfiguration(ConfigStg.Clone("Environment"));
            _motionData.LoadConfiguration(ConfigStg.Clone("MotionData"));
            _remoteControl.LoadConfiguration(ConfigStg.Clone("RemoteControl"));
            _cableCounter.LoadConfiguration(ConfigStg.Clone("CableCounter"));
            _waterLevel.LoadConfiguration(ConfigStg.Clone("WaterLevel"));
            _dropKeel.LoadConfiguration(ConfigStg.Clone("DropKeel"));

            // Transducer depths read from the storage at the cursor, not from a clone.
            _transducerDepths.LoadConfiguration(ConfigStg);

            InitializeTransducerParameters();
            ConnectInstallationParametersChangedEvent();

            ((IComponentRunControl)_dynamicSensorManager).LoadConfiguration(ConfigStg);
            // Only a stored 1 turns induced heave on; a missing value or any other number leaves
            // it off.
            _applyInducedHeave = ConfigStg.GetValue("ApplyInducedHeave", 0) == 1;

            // The base load runs after every sub-component has been read.
            return base.OnLoadConfiguration();
        }

        /// <summary>
        /// Raised by the first transducer when no "TransducerOrigo" via point exists.
        /// </summary>
        private void OwnShipManager_InstallationParametersChanged(object sender, EventArgs e)
        {
            // Reads the current first transducer rather than the sender, so the values come from
            // index 0.
            var transducer = _transducers.FirstOrDefault();
            if (transducer != null)
            {
                // Get installation values
                Installation installation = transducer.Location.Installation;

                // Set transducer matrix
                CalculateTransducerMatrix(installation.AlphaX, installation.AlphaY, installation.AlphaZ, installation.OffsetX, installation.OffsetY, installation.OffsetZ);

                // Subscribers receive the installation values as read, without the
                // degree-to-radian conversion used for the matrix.
                if (NotifyDefaultTransducerInstallationDataChanged != null)
                    NotifyDefaultTransducerInstallationDataChanged(new OffsetAndRotation
                    {
                        Offset = new Offset
                        {
                            X = installation.OffsetX,
                            Y = installation.OffsetY,
                            Z = installation.OffsetZ
                        },
                        Rotation = new Rotation
                        {
                            AroundX = installation.AlphaX,
                            AroundY = installation.AlphaY,
                            AroundZ = installation.AlphaZ
                        }
                    });
            }
        }


        /// <summary>
        /// Raised by the "TransducerOrigo" via point; it rebuilds the matrix and passes the new
        /// values on.
        /// </summary>
        private void OwnShipManager_TransducerOrigoChanged(object sender, InstallationUpdateArgs e)
        {
            // Set transducer matrix
            CalculateTransducerMatrix(e.Alpha.X, e.Alpha.Y, e.Alpha.Z, e.Offset.X, e.Offset.Y, e.Offset.Z);
            // Raised after the matrix and antenna angles are updated, and carries the event's
            // values unchanged.
            if (NotifyDefaultTransducerInstallationDataChanged != null)
                NotifyDefaultTransducerInstallationDataChanged(new OffsetAndRotation
                {
                    Offset = new Offset
                    {
                        X = e.Offset.X,
                        Y = e.Offset.Y,
                        Z = e.Offset.Z
                    },
                    Rotation = new Rotation
                    {
                        AroundX = e.Alpha.X,
                        AroundY = e.Alpha.Y,
                        AroundZ = e.Alpha.Z
                    }
                });
        }

        /// <summary>
        /// Timers start first so subscribers added before start are served from the outset.
        /// </summary>
        protected override bool OnStart()
        {
            _navDataTimer.Start();
            _motionDataTimer.Start();
            _telegrams.Start();

            // Each environment starts before its external probes are added.
            foreach (var environment in _environmentList)
            {
                IComponentRunControl runControl = environment;
                if (null != runControl)
                    runControl.Start();

                // Every environment gets every towed-body transducer as an external probe.
                var transducers = _transducers.Where(transducer => transducer.TowedBody != null);
                foreach (var transducer in transducers)
                {
                    environment.AddExternalProbe(transducer.TowedBody);
                }
            }

            // Only the first towed-body transducer is wired; the break makes sure the heading
            // handler is attached only once.
            foreach (var transducer in _transducers.Where(transducer => transducer.TowedBody != null))
            {
                transducer.TowedBody.AzimuthCorrected.ParameterValueChanged += AzimuthCorrected_ParameterValueChanged;
                _navigation.HeadingChanged += Navigation_HeadingChanged;
                break;
            }

            // Navigation starts only after the towed-body heading handlers are attached.
            _navigation.Start();
            _physicalConfigPublisher.Start();
            _motionData.Start();
            // Location changes of the "MRU" via point are forwarded to the motion data handler.
            _vessel.SubscribeLocationChange("MRU", _motionData.Mru_InstallationUpdateEvent);
            // Sensor config info is initialised after the telegrams and navigation have started.
            _sensorConfigInfo.Initialize(_telegrams, _navigation, Integrator);

            _remoteControl.Start();
            _cableCounter.Start();
            _waterLevel.Start();
            _dropKeel.Start();
            _transducerDepths.Start();
            _soundVelocityProfile.Start();
            return base.OnStart();
        }

        /// <summary>
        /// Azimuth from the towed body drives the motion package only when vessel heading is not
        /// used; Navigation_HeadingChanged covers the other case, so exactly one source sends.
        /// </summary>
        private void AzimuthCorrected_ParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            double verticalOffset;
            if (!_navigation.UseVesselHeading(out verticalOffset))
            {
                _motionData.SendMotionDataPackagewHeading(sender.Timestamp, args.Value);
            }
        }

        private void Navigation_HeadingChanged(HeadingValueWithTimeStamp obj)
        {
            double verticalOffset;
            if (_navigation.UseVesselHeading(out verticalOffset))
            {
                _motionData.SendMotionDataPackagewHeading(obj.TimeStamp, obj.Value);
            }
        }

        /// <summary>
        /// Keys are copied to an array first because entries are removed from the dictionary during
        /// the loop.
        /// </summary>
        protected override bool OnStop()
        {
            // Remove all remaining callbacks
            var motionDataDelegates = new NotifyMotionDataDelegate[_motionDataCallbacks.Keys.Count];
            _motionDataCallbacks.Keys.CopyTo(motionDataDelegates, 0);

            foreach (var dlg in motionDataDelegates)
            {
                // Each wrapper is removed from the timer before its dictionary entry is removed.
                _motionDataTimer.RemoveCallback(_motionDataCallbacks[dlg]);
                _motionDataCallbacks.Remove(dlg);
            }

            motionDataDelegates = null;

            var navDataDelegates = new NotifyNavigationDataDelegate[_navDataCallbacks.Keys.Count];
            _navDataCallbacks.Keys.CopyTo(navDataDelegates, 0);

            foreach (var dlg in navDataDelegates)
            {
                _navDataTimer.RemoveCallback(_navDataCallbacks[dlg]);
                _navDataCallbacks.Remove(dlg);
            }

            navDataDelegates = null;

            // The timers are disposed and set to null, so subscribing or unsubscribing after stop
            // will throw.
            _motionDataTimer.Dispose();
            _motionDataTimer = null;
            _navDataTimer.Dispose();
            _navDataTimer = null;

            if (null != _operationControlObserver)
            {
                // Mode changes are unhooked before the observer is terminated.
                _operationControlObserver.OperationModeChanged -= OnOperationModeChanged;
                _operationControlObserver.Term();
            }

            // The foreach casts each element to IComponentRunControl, and null entries are
            // skipped.
            foreach (IComponentRunControl environment in _environmentList)
            {
                if (null != environment)
                    environment.Stop();
            }

            // The remaining devices stop after the environments, with motion and the sound
            // velocity profile last.
            _physicalConfigPublisher.Stop();
            _navigation.Stop();
            // Configured RemoteControl
            _remoteControl.Stop();
            _cableCounter.Stop();
            _waterLevel.Stop();
            _dropKeel.Stop();
            _transducerDepths.Stop();

            _motionData.Stop();
            _soundVelocityProfile.Stop();

            return base.OnStop();
        }

        /// <summary>
        /// Transducer services are released here only when there is no "TransducerOrigo" via point
        /// and at least one transducer exists.
        /// </summary>
        protected override bool OnReleaseServices()
        {
            _physicalConfigPublisher.ReleaseServices();
            // The publisher's transducer reference is cleared after its services are released.
            _physicalConfigPublisher.Transducers = null;
            _telegrams.ReleaseServices();

            // Stopps work with the active subscriptions for origo
            if (_vessel.ViaPoints.ContainsKey("TransducerOrigo"))
            {
                _vessel.ViaPoints["TransducerOrigo"].Installation.InstallationUpdateEvent -= OwnShipManager_TransducerOrigoChanged;
            }           
            // Stopps work with the active subscriptions for first transducer
            else
            {
                var transducer = _transducers.FirstOrDefault();
                if (transducer != null)
                {
                    transducer.InstallationParametersChanged -= OwnShipManager_InstallationParametersChanged;
                    //Stop work for transducers
                    foreach (var connector in _transducers)
                    {
                        connector.ReleaseServices();
                    }
                }
            }

            foreach (IComponentRunControl environment in _environmentList)
            {
                if (null != environment)
                    environment.ReleaseServices();
            }
            _remoteControl.ReleaseServices();
            _cableCounter.ReleaseServices();
            _waterLevel.ReleaseServices();
            _dropKeel.ReleaseServices();

            _transducerDepths.ReleaseServices();

            // The profile handler is removed before the device releases its services.
            _soundVelocityProfile.SoundVelocityProfileDataEvent -= SoundVelocityProfile_SoundVelocityProfileDataEvent;
            _soundVelocityProfile.ReleaseServices();

            return base.OnReleaseServices();
        }

        /// <summary>
        /// Result 3 marks the request as served; a name that matches neither leaves args unchanged.
        /// </summary>
        private void OwnShipManagerParameterAcquisition(object sender, ParameterAcquisitionEventArgs args)
        {
            // Exact name match: the environment name is answered with the environment object
            // itself.
            if (args.Name == OwnShipParam.EnvironmentDataString)
            {
                args.Value = _environment;
                args.Result = 3;
                return;
            }
            // Other names are compared with transducer names.
            Transducer envProbe = null;
            // When several transducers share the name, the last match wins.
            foreach (var transducer in _transducers)
            {
                if (transducer.Name == args.Name)
                {
                    envProbe = transducer;
                }
            }
            if (null != envProbe)
            {
                args.Value = envProbe;
                args.Result = 3;
                return;
            }
        }

        private void OwnShipManagerParameterChanging(object sender, ParameterChangingEventArgs args)
        {
            // Prefix test on the environment name. Example: a name made of that prefix, then '/',
            // then "Salinity" gives the prefix length as the separator index, and "Salinity" is
            // passed on.
            if (args.Name.StartsWith(OwnShipParam.EnvironmentDataString))
            {
                var index = args.Name.IndexOfAny(new[] {'/', '\\'});
                // When the separator is at position 0 or missing, the request goes unanswered.
                // Only the text after the first separator is forwarded.
                if (index > 0)
                {
                    int result;
                    string parameter = args.Name.Substring(index + 1);
                    ((ParameterProvider)_environment).SetParameterByTime_r(parameter, args.Value, args.Time, out result);
                    // A negative result from the environment leaves args.Result as it was.
                    if (result >= 0)
                    {
                        args.Result = 3;
                    }
                }
            }
            else
            {
                Transducer envProbe = null;
                foreach (var transducer in _transducers)
                {
                    // Prefix match: the last transducer whose name starts the parameter name wins,
                    // so a name that is a prefix of another can be matched instead.
                    if (args.Name.StartsWith(transducer.Name))
                    {
                        envProbe = transducer;
                    }
                }
                if (envProbe != null)
                {
                    // Example: transducer "T1" and name "T1/Gain" give index 2 and parameter
                    // "Gain". "T1Gain" has no separator, so it matches but is not forwarded.
                    var index = args.Name.IndexOfAny(new[] {'/', '\\'});
                    if (index > 0)
                    {
                        int result;
                        string parameter = args.Name.Substring(index + 1);
                        ((ParameterProvider)envProbe).SetParameterByTime_r(parameter, args.Value, args.Time, out result);
                        if (result >= 0)
                        {
                            args.Result = 3;
                        }
                    }
                }
                else
                {
                    // If a heading or a speed is changed manually the manual mode should be stopped for position prediction
                    _navigation.StopManual(args);
                }
            }
        }

        private void OffsetZ_ParameterValueChanged(DoubleParameter sender, ParameterValueChangedEventArgs<double> args)
        {
            // Depth follows every later change of the reference transducer's Z offset. Without an
            // environment nothing happens.
            if (null == _environment) return;

            _environment.TransducerDepth = args.Value;
        }

        private void SoundVelocityProfile_SoundVelocityProfileDataEvent(object sender, SoundVelocityProfileEventArgs e)
        {
            // Null event data or a missing environment drops the profile.
            if (e != null && null != _environment)
                _environment.SoundSpeedProfileReceived(e.Profile);
        }

        public string PingInfoAsString
        {
            // Returns the same fixed text on every call.
            get
            {
                return "Not defined";
            }
        }

        /// <summary>
        /// Fills pingInfo in layers: navigation first, then transducer heading, offset and sound
        /// speed, and motion last so MRU roll, pitch and heave overwrite earlier values.
        /// </summary>
        public void GetPingInfo(ref SPingInfo pingInfo)
        {
            _navigation.GetPingInfo(ref pingInfo);

            // if using heading instead of azimuth for the towed transsducer
            double verticalOffset;
            if (_navigation.UseVesselHeading(out verticalOffset))
            {
                pingInfo.RelativeTransducerHeading = 0;
            }
            else
            {
                // Uses the last transducer mounted "Towed". Without one, or when it is not a
                // parameter provider, RelativeTransducerHeading keeps the value it had.
                var paramProviderTowedTransducer = GetTowedBodyTransducer() as IParameterProviderDN;
                if(null != paramProviderTowedTransducer)
                {
                    object param;
                    int result;
                    // Asks the towed transducer for its heading parameter. A result below 0 leaves
                    // the relative heading unchanged.
                    paramProviderTowedTransducer.GetParameter_r(OwnShipParam.HeadingString, out param,
                        out result);
                    if (result >= 0)
                    {
                        // Relative heading is the towed body heading minus the vessel heading, for
                        // example 95 - 90 = 5 degrees; the parameter is assumed to be a boxed
                        // double.
                        pingInfo.RelativeTransducerHeading = (double) param - pingInfo.Heading;
                    }
                }
            }

            // Row 4 of the transducer to vessel matrix holds the translation, so it gives the
            // transducer offset in vessel coordinates.
            IVector4 v = _array2VesselMatrix.Row4;
            pingInfo.TransducerOffsetX = v.X;
            pingInfo.TransducerOffsetY = v.Y;
            pingInfo.TransducerOffsetZ = v.Z;

            // Sound velocity comes from the environment's current parameter value, not from the
            // ping time.
            pingInfo.SoundVelocity = _environment._soundVelocity.Value;

            // get mru data and roll pitch heave
            _motionData.GetPingInfo(ref pingInfo);
        }

        public void SetPingInfo(SPingInfo pi)
        {
            // Feeds an external ping through the same path that replay datasets take.
            HandleNewPingInfo(pi);
        }

        public IPhysicalConfigurationPublisherU GetPhysicalConfigPublisher()
        {
            return _physicalConfigPublisher;
        }

        public IEnvironmentCalculationsDn GetIEnvironmentCalculationsDn()
        {
            // Null without an environment. DefaultEnvironmentCalculation and the sound velocity
            // properties build on this.
            if (_environment == null) return null;

            return _environment;
        }

        /// <summary>
        /// The last transducer with a "Towed" mounting wins; null when there is none.
        /// </summary>
        public IComponentRunControl GetTowedBodyTransducer()
        {
            IComponentRunControl envProbe = null;

            foreach (var transducer in _transducers)
            {
                // Exact, case-sensitive comparison with "Towed".
                if (transducer.Mounting == "Towed")
                {
                    envProbe = transducer;
                }
            }
            return envProbe;
        }

        public IComponentRunControl GetFirstTransducer()
        {
            IComponentRunControl envProbe = null;

            // Returns index 0 when the list has any entry, otherwise null.
            foreach (var transducer in _transducers)
            {
                envProbe = transducer;
                break;
            }
            return envProbe;
        }

        public void GetSpeed(out double theSpeedAlong, out double theSpeedAthwart, out double theVerticalSpeed)
        {
            theSpeedAlong = _navigation.SpeedAlong;
            theSpeedAthwart = _navigation.SpeedAthwart;
            theVerticalSpeed = _navigation.SpeedVertical;
        }

        /// <summary>
        /// Navigation fields only; unlike GetPingInfo it adds no motion, offset or sound speed.
        /// </summary>
        public SPingInfo PingInfo
        {
            get
            {
                SPingInfo pingInfo=new SPingInfo();
                _navigation.GetPingInfo(ref pingInfo);
                return pingInfo;
            }
        }

        public ITransducer DefaultTowedBodyTransducer
        {
            // Null when there is no towed transducer or it does not implement ITransducer.
            get { return GetTowedBodyTransducer() as ITransducer; }
        }

        public IEnvironmentCalculationsDn DefaultEnvironmentCalculation
        {
            get { return GetIEnvironmentCalculationsDn(); }
        }

        public List<ITransducer> Transducers
        {
            // A new list on each call. Transducers that do not implement ITransducer are left out.
            get { return _transducers.OfType<ITransducer>().ToList(); }
        }

        public List<IComponentRunControl> Environments
        {
            // A new list on each call. Environments that do not implement IComponentRunControl are
            // left out.
            get { return _environmentList.OfType<IComponentRunControl>().ToList(); }
        }

        public bool VesselDistanceEnabled()
        {
            if (_navigation == null)
                return false;

            // Distance logging counts as enabled exactly when navigation has a distance log.
            return _navigation.DistanceLog != null;
        }

        public double Distance
        {
            get
            {
                // Reads 0 without a distance log, and writes are then dropped.
                if (_navigation?.DistanceLog != null)
                    return _navigation.DistanceLog.Distance;

                return 0;
            }
            set
            {
                if (_navigation?.DistanceLog != null)
                    _navigation.DistanceLog.Distance = value;
            }
        }

        public event EventHandler Array2VesselMatrixChanged;

        public IMatrix Array2VesselMatrix
        {
            // CalculateTransducerMatrix recomputes this and raises Array2VesselMatrixChanged after
            // each change.
            get { return _array2VesselMatrix; }
        }

        public event EventHandler SensorListChanged;
        public event EventHandler TransducerListChanged;

        public double AntennaHeading { get; internal set; }
        public double AntennaPitch { get; internal set; }

        /// <summary>
        /// Rebuilds the transducer to vessel matrix, derives the antenna heading and tilt from it,
        /// then raises Array2VesselMatrixChanged. The installation angles are in degrees, the
        /// matrix helper works in radians, and the antenna heading and pitch are given in degrees.
        /// </summary>
        private void CalculateTransducerMatrix(double alphaX, double alphaY, double alphaZ, double offsetX, double offsetY, double offsetZ)
        {
            var offsetAndRotation = new OffsetAndRotation
            {
                Offset = new Offset
                {
                    X = offsetX,
                    Y = offsetY,
                    Z = offsetZ
                },
                Rotation = new Rotation
                {
                    AroundX = Helpers.ToRadians(alphaX),
                    AroundY = Helpers.ToRadians(alphaY),
                    AroundZ = Helpers.ToRadians(alphaZ)
                }
            };

            // Example: offsets 1, 0, 2 with no rotation give a matrix whose Row4 holds the
            // translation 1, 0, 2. GetPingInfo reports that row as the transducer offset.
            _array2VesselMatrix = InstallationMatrixHelper.OffsetAndRotationToMatrix4(offsetAndRotation);

            double headingAngle;
            double tiltAngle;

            // Heading and tilt come out in radians. A tilt of about 0.5236 radians, for example,
            // is stored below as 30 degrees.
            InstallationMatrixHelper.GetTransducerBearingAndTilt(_array2VesselMatrix, out headingAngle, out tiltAngle);

            AntennaHeading = Helpers.ToDegrees(headingAngle);
            AntennaPitch = Helpers.ToDegrees(tiltAngle);

            // Subscribers are told only after the matrix and both antenna angles hold the new
            // values.
            if (Array2VesselMatrixChanged != null)
            {
                Array2VesselMatrixChanged(this, new EventArgs());
            }
        }

        public OperationMode CurrentOperationMode
        {
            get
            {
                // Reads the observer's mode on every call.
                return _operationControlObserver.CurrentOperationMode;
            }
        }

        public event OperationModeChangedHandler OperationModeChanged
        {
            // Handlers attach to the observer itself, alongside OnOperationModeChanged.
            add { _operationControlObserver.OperationModeChanged += value; }
            remove { _operationControlObserver.OperationModeChanged -= value; }
        }

        public string ProductName
        {
            get
            {
                // The service is looked up on every read. Without an options manager the name is
                // empty.
                var optionsManager = LocateService<IOptionsManager>();
                if (null != optionsManager)
                    return optionsManager.ProductName;

                return String.Empty;
            }
        }

        //
        // IOwnShipSubscription members
        //
        public void CloseSubscription(string bstrParameter, int lSubcriptionID)
        {
            // Of the IOwnShipSubscription members, CloseSubscription, GetTime, SetPosition and
            // Subscribe throw NotSupportedException; only heading, position and speed return data.
            throw new NotSupportedException();
        }

        public void GetHeading(out double dblHeading)
        {
            dblHeading = _navigation.CurrentHeading;
        }

        public void GetPosition(out double dblLat, out double dbLong)
        {
            dblLat = _navigation.CurrentLatitude;
            dbLong = _navigation.CurrentLongitude;
        }

        public void GetSpeed(out double dblSpeedAlong, out double dblSpeedAthwart)
        {
            dblSpeedAlong = _navigation.SpeedAlong;
            dblSpeedAthwart = _navigation.SpeedAthwart;
        }

        public void GetTime(out double pdblTime)
        {
            throw new NotSupportedException();
        }

        public void SetPosition(double dblLat, double dbLong)
        {
            throw new NotSupportedException();
        }

        public void Subscribe(string bstrParameter, object ISubscriber, out int lSubcriptionID)
        {
            throw new NotSupportedException();
        }

        public double CalculateAbsorption(double frequency, double salinity, double depth, double ph, double soundVelocity, double temperature)
        {
            // Absorption is 0 without an environment.
            if (_environment == null) return 0;
            return _environment.CalculateAbsorption(frequency,salinity,depth,ph,soundVelocity,temperature);
        }

        public double GetDepthCorrection(double uncorrectedDepth, double transducerDepth)
        {
            // Without an environment the depth is returned uncorrected.
            if (_environment == null) return uncorrectedDepth;
            return _environment.GetDepthCorrection(uncorrectedDepth, transducerDepth);
        }

        /// <summary>
        /// 1490 is the value returned when no environment exists.
        /// </summary>
        public double CalculateSoundSpeed(bool seaWater, double salinity, double depth, double temperature)
        {
            if (_environment == null) return 1490;
            return _environment.CalculateSoundSpeed(seaWater, salinity, depth, temperature);
        }

        //
        // IPersistStateDN members
        //
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // result stays 0 unless a child loader overwrites it.
            result = 0;
            var stg = new ParamStg(pUnkStateContext);
            if ((PersistStateFlagSave & persistStateFlag) == 0)
            {
                // A missing history length keeps the current value.
                _ownShipHistoryLineLengthInMinutes = stg.GetLongValue("OwnShipHistoryLength", _ownShipHistoryLineLengthInMinutes);
            }
            // Child states load only when the context is hierarchical; otherwise only the history
            // length is read.
            var hstg = pUnkStateContext as IHierarchicalParameterStg2;
            if (null != hstg)
            {
                if ((PersistStateFlagSave & persistStateFlag) == 0)
                {
                    LoadSubStorage(_environment, "Environment", persistStateFlag, pIUnkClientsEnum, ref result, hstg);
                    LoadSubStorage(_navigation, "Navigation", persistStateFlag, pIUnkClientsEnum, ref result, hstg);
                    foreach (var con in _transducers)
                    {
                        // Each transducer reads the sub-storage named after its Name, so two
                        // transducers with the same name read the same node.
                        LoadSubStorage(con, con.Name, persistStateFlag, pIUnkClientsEnum, ref result, hstg);
                    }
                }
            }
        }

        /// <summary>
        /// An empty name is skipped, and so is a sub-storage that does not exist; loading never
        /// creates one.
        /// </summary>
        private static void LoadSubStorage(IPersistStateDN persistState, string subStorage, int persistStateFlag, object pIUnkClientsEnum, ref int result, IHierarchicalParameterStg2 paramStg)
        {
            if(String.IsNullOrEmpty(subStorage))
                return;
            if (paramStg.ContainsSubStg(subStorage))
            {
                if (paramStg.NavigateDown(subStorage))
                {
                    // Each child overwrites result, so the caller sees the status of the last
                    // child that loaded.
                    persistState.LoadState_r(paramStg, persistStateFlag, pIUnkClientsEnum, out result);
                    paramStg.NavigateUp();
                }
            }
        }

        public void SaveState_r(
            object pUnkStateContext
            , int persistStateFlag
            , object pIUnkClientsEnum
            , out int result)
        {
            // Stays -1 when the storage is not hierarchical or no child was saved.
            result = -1;
            // The history length is written regardless of the flag or the storage type.
            var stg = new ParamStg(pUnkStateContext);
            stg.SetLongValue("OwnShipHistoryLength", _ownShipHistoryLineLengthInMinutes);            
            var hstg = pUnkStateContext as IHierarchicalParameterStg2;
            if (null != hstg)
            {
                // Environment and navigation are saved first, then the towed-body transducers in
                // list order.
                SaveSubStorage(_environment, "Environment", persistStateFlag, pIUnkClientsEnum, ref result, hstg);
                SaveSubStorage(_navigation, "Navigation", persistStateFlag, pIUnkClientsEnum, ref result, hstg);
                foreach (var con in _transducers)
                {
                    // Only towed-body transducers save their state, while LoadState_r reads every
                    // transducer whose node exists.
                    if (con.TowedBody != null)
                    {
                        SaveSubStorage(con, con.Name, persistStateFlag, pIUnkClientsEnum, ref result, hstg);
                    }                        
                }
            }
        }

        /// <summary>
        /// Unlike loading, saving creates a missing sub-storage.
        /// </summary>
        private static void SaveSubStorage(IPersistStateDN persistState, string subStorage, int persistStateFlag, object pIUnkClientsEnum, ref int result, IHierarchicalParameterStg2 paramStg)
        {
            if(String.IsNullOrEmpty(subStorage))
                return;
            if (paramStg.ContainsSubStg(subStorage))
            {
                if (paramStg.NavigateDown(subStorage))
                {
                    persistState.SaveState_r(paramStg, persistStateFlag, pIUnkClientsEnum, out result);
                    paramStg.NavigateUp();
                }
            }
            else
            {
                if (paramStg.AppendStorageAndNavigateInto(subStorage))
                {
                    persistState.SaveState_r(paramStg, persistStateFlag, pIUnkClientsEnum, out result);
                    paramStg.NavigateUp();
                }
            }
        }

        #region INavigationAndMotion members

        public MotionDataWithTimeStamp MotionData
        {
            // These snapshots come straight from the owning component, not through the timers.
            get { return _motionData.CurrentMotionDataWithTimeStamp; }
        }

        public NavigationDataWithTimeStamp NavigationData
        {
            get
            {
                return _navigation.CurrentNavigationDataWithTimeStamp;
            }
        }

        public DraftSensorDataWithTimeStamp DraftSensorData
        {
            get
            {
                return _navigation.CurrentDraftSensorDataWithTimeStamp;
            }
        }

        public BottomDepthDataWithTimeStamp BottomDepthData
        {
            get
            {
                return _navigation.CurrentBottomDepthDataWithTimeStamp;
            }
        }

        /// <summary>
        /// 0 ms is the default interval; the meaning of 0 is up to the timer. Subscribing the same
        /// delegate twice throws because the dictionary key already exists.
        /// </summary>
        public void SubscribeToMotionData(NotifyMotionDataDelegate notifyMotionDataDelegate, uint updateFrequencyMs = 0)
        {
            // The timer calls the wrapper, and keeping the wrapper in the dictionary lets
            // unsubscribing hand the same object back. Example: 250 becomes a 0.25 second
            // interval.
            var cb = new MotionDataCallback(notifyMotionDataDelegate);
            _motionDataTimer.AddCallback(TimeSpan.FromMilliseconds(updateFrequencyMs), cb);

            _motionDataCallbacks.Add(notifyMotionDataDelegate, cb);
        }

        public void SubscribeToNavigationData(NotifyNavigationDataDelegate notifyNavigationDataDelegate, uint updateFrequencyMs = 0)
        {
            var cb = new NavDataCallback(notifyNavigationDataDelegate);
            // Same scheme as motion data, on the navigation timer.
            _navDataTimer.AddCallback(TimeSpan.FromMilliseconds(updateFrequencyMs), cb);

            _navDataCallbacks.Add(notifyNavigationDataDelegate, cb);
        }

        /// <summary>
        /// Null or unknown delegates are ignored.
        /// </summary>
        public void UnsubscribeAll(NotifyNavigationDataDelegate navDataDelegate, NotifyMotionDataDelegate motionDataDelegate)
        {
            // Motion is removed before navigation, and either argument may be null.
            UnsubscribeMotionData(motionDataDelegate);
            UnsubscribeNavigationData(navDataDelegate);
        }

        public void UnsubscribeMotionData(NotifyMotionDataDelegate motionDataDelegate)
        {
            // Unknown delegates are ignored. A known one is removed from the timer first, then
            // from the dictionary.
            if (null != motionDataDelegate && _motionDataCallbacks.ContainsKey(motionDataDelegate))
            {
                _motionDataTimer.RemoveCallback(_motionDataCallbacks[motionDataDelegate]);
                _motionDataCallbacks.Remove(motionDataDelegate);
            }
        }

        public void UnsubscribeNavigationData(NotifyNavigationDataDelegate navDataDelegate)
        {
            if (null != navDataDelegate && _navDataCallbacks.ContainsKey(navDataDelegate))
            {
                _navDataTimer.RemoveCallback(_navDataCallbacks[navDataDelegate]);
                _navDataCallbacks.Remove(navDataDelegate);
            }
        }


        public event NotifyDraftSensorDataDelegate NotifyDraftSensorDataChanged
        {
            // A new subscriber is called at once with the current value, so it has data before the
            // first change arrives.
            add
            {
                // A list add allows the same handler twice. Each copy is then called, and each
                // remove takes out one copy.
                _draftSensorDataDelegates.Add(value);

                //Notify the subscriber wit the current value to avoid not having up-to-date deta.
                value(_navigation.CurrentDraftSensorDataWithTimeStamp);
            }
            remove
            {
                _draftSensorDataDelegates.Remove(value);
            }
        }

        public event NotifyBottomDepthDataDelegate NotifyBottomDepthDataChanged
        {
            add
            {
                // Same pattern as the draft event: the handler is appended and called at once with
                // the current bottom depth.
                _bottomDepthDataDelegates.Add(value);

                //Notify the subscriber with the current value to avoid not having up-to-date deta.
                value(_navigation.CurrentBottomDepthDataWithTimeStamp);
            }
            remove { _bottomDepthDataDelegates.Remove(value); }
        }

        /// <summary>
        /// A subscriber that adds or removes a handler during notification changes the list being
        /// iterated and makes the loop throw.
        /// </summary>
        private void _navigation_DraftSensorDataChanged(DraftSensorDataWithTimeStamp draftSensorData)
        {
            foreach (var dlg in _draftSensorDataDelegates)
            {
                dlg(draftSensorData);
            }
        }

        private void _navigation_BottomDepthDataChanged(BottomDepthDataWithTimeStamp bottomDepthData)
        {
            // Same loop as the draft handler, with the same rule on changing the list while it
            // runs.
            foreach (var dlg in _bottomDepthDataDelegates)
            {
                dlg(bottomDepthData);
            }
        }

        /// <summary>
        /// Adapter that lets a plain delegate be registered on the motion timer.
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
        /// Same adapter for the navigation timer.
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


        public event ManualDepthSettingChangedDelegate ManualVesselDepthSettingChanged;
        public event ManualDepthSettingChangedDelegate ManualEchoDepthSettingChanged;

        public event ManualSpeedSettingChangedDelegate ManualSpeedSettingChanged;
        /// <summary>
        /// Add and remove go straight to navigation's event, so the handler list lives there.
        /// </summary>
        public event ManualHeadingSettingChangedDelegate ManualHeadingSettingChanged
        {
            add
            {
                _navigation.ManualHeadingSettingChanged += value;
            }
            remove
            {
                _navigation.ManualHeadingSettingChanged -= value;
            }
        }
        public event ManualCourseSettingChangedDelegate ManualCourseSettingChanged;
        public event ManualSurfacePositionSettingChangedDelegate ManualSurfacePositionSettingChanged;
        
        public event MotionDataSourceChangedDelegate MotionDataSourceChanged;
        public event ManualCableLengthSettingChangedDelegate ManualCableLengthSettingChanged;
        public event ManualWaterLevelSettingChangedDelegate ManualWaterLevelSettingChanged;
        public event ManualDropKeelSettingChangedDelegate ManualDropKeelSettingChanged;
        public event ManualRemoteControlSettingChangedDelegate ManualRemoteControlSettingChanged;
        public event NavigationHistoryLineLengthInMinutesChangedDelegate NavigationHistoryLineLengthInMinutesChanged;
        /// <summary>
        /// Both setters raise the event with the full current pair, so listeners always get the
        /// matching flag and value.
        /// </summary>
        public bool IsManualSpeed
        {
            get => _navigation.IsManualSpeed;
            set
            {
                // The event is built from navigation's values read back after the assignment, not
                // from the argument.
                _navigation.IsManualSpeed = value;
                if (ManualSpeedSettingChanged != null)
                    ManualSpeedSettingChanged(new ManualSetting{ IsManual = _navigation.IsManualSpeed, ManualValue = _navigation.ManualSpeed});
            }        
        }
        public double ManualSpeed
        {
            get => _navigation.ManualSpeed;
            set
            {
                // Same read-back pairing as the flag setter.
                _navigation.ManualSpeed = value;
                if (ManualSpeedSettingChanged != null)
                    ManualSpeedSettingChanged(new ManualSetting { IsManual = _navigation.IsManualSpeed, ManualValue = _navigation.ManualSpeed });
            }
        }

        /// <summary>
        /// Vessel depth maps onto navigation's draft fields.
        /// </summary>
        public bool IsManualVesselDepth
        {
            get => _navigation.IsManualVesselDraft;
            
            set
            {
                _navigation.IsManualVesselDraft = value;
                if (ManualVesselDepthSettingChanged != null)
                    ManualVesselDepthSettingChanged(new ManualSetting { IsManual = _navigation.IsManualVesselDraft, ManualValue = _navigation.ManualVesselDraft });
            }
        }
        public double ManualVesselDepth
        {
            get => _navigation.ManualVesselDraft;
            set
            {
                _navigation.ManualVesselDraft = value;
                if (ManualVesselDepthSettingChanged != null)
                    ManualVesselDepthSettingChanged(new ManualSetting { IsManual = _navigation.IsManualVesselDraft, ManualValue = _navigation.ManualVesselDraft });
            }
        }
        public bool IsManualEchoDepth
        {
            get => _navigation.IsManualEchoDepth;
            set
            {
                // Echo depth uses the same read-back pairing as speed.
                _navigation.IsManualEchoDepth = value;
                if (ManualEchoDepthSettingChanged != null)
                    ManualEchoDepthSettingChanged(new ManualSetting { IsManual = _navigation.IsManualEchoDepth, ManualValue = _navigation.ManualEchoDepth });
            }
        }
        public double ManualEchoDepth
        {
            get => _navigation.ManualEchoDepth;
            set
            {
                _navigation.ManualEchoDepth = value;
                if (ManualEchoDepthSettingChanged != null)
                    ManualEchoDepthSettingChanged(new ManualSetting { IsManual = _navigation.IsManualEchoDepth, ManualValue = _navigation.ManualEchoDepth });
            }
        }

        /// <summary>
        /// Change events for heading come from navigation itself through the forwarding event
        /// above.
        /// </summary>
        public bool IsManualHeading
        {
            get => _navigation.IsManualHeading;
            set => _navigation.IsManualHeading = value;
        }
        public double ManualHeading
        {
            get => _navigation.ManualHeading;
            set => _navigation.ManualHeading = value;
        }

        public bool IsManualCourse
        {
            get => _navigation.IsManualCourse;
            set
            {
                // Course follows the same read-back pattern.
                _navigation.IsManualCourse = value;
                if (ManualCourseSettingChanged != null)
                    ManualCourseSettingChanged(new ManualSetting { IsManual = _navigation.IsManualCourse, ManualValue = _navigation.ManualCourse });
            }
        }
        public double ManualCourse
        {
            get => _navigation.ManualCourse;
            set
            {
                _navigation.ManualCourse = value;
                if (ManualCourseSettingChanged != null)
                    ManualCourseSettingChanged(new ManualSetting { IsManual = _navigation.IsManualCourse, ManualValue = _navigation.ManualCourse });
            }
        }

        public bool IsManualSurfacePosition
        {
            get => _navigation.IsManualSurfacePosition;
            set
            {
                // Unlike the other manual pairs, this event takes the flag and the position as two
                // arguments, and the assigned value is passed as given.
                _navigation.IsManualSurfacePosition = value;
                if (ManualSurfacePositionSettingChanged != null)
                    ManualSurfacePositionSettingChanged(value, _navigation.ManualSurfacePosition);
            }
        }
        public SurfacePosition ManualSurfacePosition
        {
            get => _navigation.ManualSurfacePosition;
            set
            {
                _navigation.ManualSurfacePosition = value;
                if (ManualSurfacePositionSettingChanged != null)
                    ManualSurfacePositionSettingChanged(_navigation.IsManualSurfacePosition, value);
            }
        }

        /// <summary>
        /// The source properties below pass straight to navigation and raise no event here.
        /// SetNavigationSources saves and restores them across replay.
        /// </summary>
        public string CurrentPositionSource
        {
            get => _navigation.CurrentPositionSource;
            set => _navigation.CurrentPositionSource = value;
        }
        public string CurrentHeadingSource
        {
            get => _navigation.CurrentHeadingSource;
            set => _navigation.CurrentHeadingSource = value;
        }
        public string CurrentSpeedSource
        {
            get => _navigation.CurrentSpeedSource;
            set => _navigation.CurrentSpeedSource = value;
        }
        public string CurrentVesselDepthSource
        {
            get => _navigation.CurrentVesselDepthSource;
            set => _navigation.CurrentVesselDepthSource = value;
        }
        public string CurrentEchoDepthSource
        {
            get => _navigation.CurrentEchoDepthSource;
            set => _navigation.CurrentEchoDepthSource = value;
        }
        public string CurrentMotionDataSource
        {
            get => _motionData.MotionDataSource;
            set
            {
                // Raised with the assigned name, not with a value read back from motion data.
                _motionData.MotionDataSource = value;
                MotionDataSourceChanged?.Invoke(value);
            }
        }
        /// <summary>
        /// Each read asks sensor config info again, so the strings reflect the current sensor list.
        /// </summary>
        public string AvailablePositionSources => _sensorConfigInfo.AvailablePositionSources();
        public string AvailableHeadingSources => _sensorConfigInfo.AvailableHeadingSources();
        public string AvailableSpeedSources => _sensorConfigInfo.AvailableSpeedSources();
        public string AvailableVesselDepthSources => _sensorConfigInfo.AvailableVesselDepthSources();
        public string AvailableEchoDepthSources => _sensorConfigInfo.AvailableEchoDepthSources();
        public string AvailableMotionDataSources => _motionData.AvailableMotionDataSources;

        public bool IsManualCableLength
        {
            get => _cableCounter.IsManualCableLength;
            set
            {
                // The cable counter, drop keel, water level and remote control pairs raise their
                // event after each set, with both values read back from the device.
                _cableCounter.IsManualCableLength = value;
                ManualCableLengthSettingChanged?.Invoke(new ManualSetting
                {
                    IsManual = _cableCounter.IsManualCableLength,
                    ManualValue = _cableCounter.ManualCableLength
                });
            }
        }
        public double ManualCableLength
        {
            get => _cableCounter.ManualCableLength;
            set
            {
                _cableCounter.ManualCableLength = value;
                ManualCableLengthSettingChanged?.Invoke(new ManualSetting
                {
                    IsManual = _cableCounter.IsManualCableLength,
                    ManualValue = _cableCounter.ManualCableLength
                });
            }
        }

        public bool IsManualDropKeel
        {
            get => _dropKeel.IsManualDropKeel;
            set
            {
                _dropKeel.IsManualDropKeel = value;
                ManualDropKeelSettingChanged?.Invoke(new ManualSetting
                {
                    IsManual = _dropKeel.IsManualDropKeel,
                    ManualValue = _dropKeel.ManualDropKeel
                });
            }
        }
        public double ManualDropKeel
        {
            get => _dropKeel.ManualDropKeel;
            set
            {
                _dropKeel.ManualDropKeel = value;
                ManualDropKeelSettingChanged?.Invoke(new ManualSetting
                {
                    IsManual = _dropKeel.IsManualDropKeel,
                    ManualValue = _dropKeel.ManualDropKeel
                });
            }
        }

        public bool IsManualWaterLevel
        {
            get => _waterLevel.IsManualWaterLevel;
            set
            {
                _waterLevel.IsManualWaterLevel = value;
                ManualWaterLevelSettingChanged?.Invoke(new ManualSetting
                {
                    IsManual = _waterLevel.IsManualWaterLevel,
                    ManualValue = _waterLevel.ManualWaterLevel
                });
            }
        }
        public double ManualWaterLevel
        {
            get => _waterLevel.ManualWaterLevel;
            set
            {
                _waterLevel.ManualWaterLevel = value;
                ManualWaterLevelSettingChanged?.Invoke(new ManualSetting
                {
                    IsManual = _waterLevel.IsManualWaterLevel,
                    ManualValue = _waterLevel.ManualWaterLevel
                });
            }
        }

        public bool IsManualRemoteControl
        {
            get => _remoteControl.IsManualRemoteControl;
            set
            {
                _remoteControl.IsManualRemoteControl = value;
                // The remote control setting is text, so it travels in a ManualStringSetting.
                ManualRemoteControlSettingChanged?.Invoke(new ManualStringSetting
                {
                    IsManual = _remoteControl.IsManualRemoteControl,
                    ManualValue = _remoteControl.ManualRemoteControl
                });
            }
        }
        public string ManualRemoteControl
        {
            get => _remoteControl.ManualRemoteControl;
            set
            {
                _remoteControl.ManualRemoteControl = value;
                ManualRemoteControlSettingChanged?.Invoke(new ManualStringSetting
                {
                    IsManual = _remoteControl.IsManualRemoteControl,
                    ManualValue = _remoteControl.ManualRemoteControl
                });
            }
        }

        public string CurrentCableLengthSource
        {
            get => _cableCounter.CurrentCableLengthSource;
            // Device source names pass through without raising an event.
            set => _cableCounter.CurrentCableLengthSource = value;
        }
        public string CurrentWaterLevelSource
        {
            get => _waterLevel.CurrentWaterLevelSource;
            set => _waterLevel.CurrentWaterLevelSource = value;
        }
        public string CurrentDropKeelSource
        {
            get => _dropKeel.CurrentDropKeelSource;
            set => _dropKeel.CurrentDropKeelSource = value;
        }
        public string CurrentSoundVelocityProfileSource
        {
            get => _soundVelocityProfile.CurrentSoundVelocityProfileSource;
            set => _soundVelocityProfile.CurrentSoundVelocityProfileSource = value;
        }
        public string CurrentRemoteControlSource
        {
            get => _remoteControl.CurrentRemoteControlSource;
            set => _remoteControl.CurrentRemoteControlSource = value;
        }
        public string AvailableCableLengthSources => _cableCounter.AvailableCableLengthSources;
        public string AvailableWaterLevelSources => _waterLevel.AvailableWaterLevelSources;
        public string AvailableDropKeelSources => _dropKeel.AvailableDropKeelSources;
        public string AvailableSoundVelocityProfileSources => _soundVelocityProfile.AvailableSoundVelocityProfileSources;
        public string AvailableRemoteControlSources => _remoteControl.AvailableRemoteControlSources;

        /// <summary>
        /// Each access reads the limit from the owning component.
        /// </summary>
        public double ManualSpeedMinimum => _navigation.ManualSpeedMinimum;
        public double ManualSpeedMaximum => _navigation.ManualSpeedMaximum;
        public double ManualVesselDepthMinimum => _navigation.ManualVesselDepthMinimum;
        public double ManualVesselDepthMaximum => _navigation.ManualVesselDepthMaximum;
        public double ManualEchoDepthMinimum => _navigation.ManualEchoDepthMinimum;
        public double ManualEchoDepthMaximum => _navigation.ManualEchoDepthMaximum;
        public double ManualHeadingMinimum => _navigation.ManualHeadingMinimum;
        public double ManualHeadingMaximum => _navigation.ManualHeadingMaximum;
        public double ManualCableLengthMinimum => _cableCounter.CableLengthMinimum;
        public double ManualCableLengthMaximum => _cableCounter.CableLengthMaximum;
        public double ManualDropKeelMinimum => _dropKeel.DropKeelMinimum;
        public double ManualDropKeelMaximum => _dropKeel.DropKeelMaximum;
        public double ManualWaterLevelMinimum => _waterLevel.WaterLevelMinimum;
        public double ManualWaterLevelMaximum => _waterLevel.WaterLevelMaximum;

        /// <summary>
        /// 0 is returned when the environment does not support limits.
        /// </summary>
        public double ManualSoundVelocityMinimum
        {
            get
            {
                double manualSoundVelocityMinimum = 0;
                // Without an environment the cast gives null and 0 is returned. The maximum works
                // the same way.
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControlMinimumMaximum;
                if (ctrl != null)
                {
                    manualSoundVelocityMinimum = ctrl.ManualSoundVelocityMinimum;
                }
                return manualSoundVelocityMinimum;
            }
        }

        public double ManualSoundVelocityMaximum
        {
            get
            {
                double manualSoundVelocityMaximum = 0;
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControlMinimumMaximum;
                if (ctrl != null)
                {
                    manualSoundVelocityMaximum = ctrl.ManualSoundVelocityMaximum;
                }
                return manualSoundVelocityMaximum;
            }
        }
        public bool IsManualSoundVelocity
        {
            get
            {
                bool isManualSoundVelocity = false;
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControl;
                if (ctrl != null)
                {
                    isManualSoundVelocity = ctrl.ManualSoundVelocity.IsManual;
                }
                return isManualSoundVelocity;
            }
            set
            {
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControl;
                if (ctrl != null)
                {
                    // Only the flag changes: the manual value is carried over and the whole
                    // setting is replaced. Without an environment control, nothing is set and no
                    // event is raised.
                    var manSetting = new ManualSetting { IsManual = value, ManualValue = ctrl.ManualSoundVelocity.ManualValue };
                    ctrl.ManualSoundVelocity = manSetting;
                    ManualSoundVelocitySettingChanged?.Invoke(manSetting);
                }
            }
        }

        public double ManualSoundVelocity
        {
            get
            {
                double manualSoundVelocity = 0;
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControl;
                if (ctrl != null)
                {
                    manualSoundVelocity = ctrl.ManualSoundVelocity.ManualValue;
                }
                return manualSoundVelocity;
            }
            set
            {
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControl;
                if (ctrl != null)
                {
                    // Only the value changes; the current flag is carried over.
                    var manSetting = new ManualSetting { IsManual = ctrl.ManualSoundVelocity.IsManual, ManualValue = value };
                    ctrl.ManualSoundVelocity = manSetting;
                    ManualSoundVelocitySettingChanged?.Invoke(manSetting);
                }
            }
        }

        public string CurrentSoundVelocitySource
        {
            get
            {
                // Empty when the environment is missing or lacks IEnvironmentControl, and setting
                // is then ignored.
                string currentSoundVelocitySource = string.Empty;
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControl;
                if (ctrl != null)
                {
                    currentSoundVelocitySource = ctrl.SoundVelocityDataSource;
                }
                return currentSoundVelocitySource;
            }
            set
            {
                var ctrl = DefaultEnvironmentCalculation as IEnvironmentControl;
                if (ctrl != null)
                { 
                    ctrl.SoundVelocityDataSource = value;
                }
            }
        }
        public event ManualSoundVelocitySettingChangedDelegate ManualSoundVelocitySettingChanged;

        public void SoundVelocityProfileDiscard()
        {
            if (_environment != null)
            {
                _environment.DiscardSoundVelocityProfile();
            }
        }

        /// <summary>
        /// Both arguments are ignored; the whole history is always returned.
        /// </summary>
        public HistoryPoint[] GetNavigationDataHistory(uint minimumStepMs = 0, uint maximumHistoryDurationSec = 0)
        {
            // Copied into a new array from the history elements as they stand at the call.
            return _vessel.TrackLineHistory.HistoryElements.ToArray();
        }

        public void ClearNavigationDataHistory()
        {
            _vessel.ClearTrackLineHistory();
        }

        /// <summary>
        /// Reads the heading from navigation's current timestamped data.
        /// </summary>
        public double Heading => _navigation.CurrentNavigationDataWithTimeStamp.NavigationData.HeadingValue.Value;

        #endregion  INavigationAndMotion members

        #region IPhysicalConfiguration members

        public void SetShipData(OffsetAndDimension offsetAndDimension)
        {
            // The height is always 0.
            var shipDimension = new Size1
            {
                Hei = 0,
                Len = offsetAndDimension.Dimension.Length,
                Wid = offsetAndDimension.Dimension.Width
            };

            // The offset becomes the vessel origin and is passed to the vessel together with the
            // dimensions in one call.
            var originOffset = new Vector1
            {
                X = offsetAndDimension.Offset.X,
                Y = offsetAndDimension.Offset.Y,
                Z = offsetAndDimension.Offset.Z
            };

            _vessel.SetShipParameters(shipDimension, originOffset);

            // Subscribers get the argument as passed, after the vessel is updated.
            if (null != NotifyShipDataChanged)
                NotifyShipDataChanged(offsetAndDimension);
        }

        /// <summary>
        /// Non-transducer equipment is found through via points by type; a transducer needs its
        /// name in id. The event is raised only when data was actually set.
        /// </summary>
        public void SetRotationData(RotateableEquipmentType rotateableEquipmentType, OffsetAndRotation offsetAndRotation, string id = null)
        {
            bool setData = false;
            string instName;
            // A type without a via point name does nothing: it logs nothing and raises no event.
            if (_rotatableEquipmentNames.TryGetValue(rotateableEquipmentType, out instName))
            {
                if (rotateableEquipmentType != RotateableEquipmentType.Transducer)
                {
                    if (_vessel.ViaPoints.ContainsKey(instName))
                    {
                        var offset = new Vector1
                        {
                            X = offsetAndRotation.Offset.X,
                            Y = offsetAndRotation.Offset.Y,
                            Z = offsetAndRotation.Offset.Z
                        };

                        var alpha = new Vector1
                        {
                            X = offsetAndRotation.Rotation.AroundX,
                            Y = offsetAndRotation.Rotation.AroundY,
                            Z = offsetAndRotation.Rotation.AroundZ
                        };

                        // The offset is set before the rotation, and the angles are passed on
                        // without unit conversion.
                        _vessel.ViaPoints[instName].SetInstallationOffset(offset);
                        _vessel.ViaPoints[instName].SetInstallationAlpha(alpha);
                        setData = true;
                    }
                }
                else if (rotateableEquipmentType == RotateableEquipmentType.Transducer && id != null)
                {
                    // Find returns the first transducer with that name, whereas parameter
                    // acquisition takes the last match.
                    ITransducer transducer = _transducers.Find(t => t.Name == id);
                    if (transducer != null)
                    {
                        var offset = new Vector1
                        {
                            X = offsetAndRotation.Offset.X,
                            Y = offsetAndRotation.Offset.Y,
                            Z = offsetAndRotation.Offset.Z
                        };

                        var alpha = new Vector1
                        {
                            X = offsetAndRotation.Rotation.AroundX,
                            Y = offsetAndRotation.Rotation.AroundY,
                            Z = offsetAndRotation.Rotation.AroundZ
                        };
                        transducer.SetInstallationParameters(offset, alpha);
                        setData = true;
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("Could not locate transducer named " + id + " in list of installed transducers");
                    }
                }
                else if (rotateableEquipmentType == RotateableEquipmentType.Transducer && id == null)
                {
                    MsgLog.LogDebugMessage("No transducer name specified in request to set transducer installation data");
                }
            }
            // Subscribers receive the type, the values as passed and the id.
            if (setData && NotifyRotationDataChanged != null)
                NotifyRotationDataChanged(rotateableEquipmentType, offsetAndRotation, id);
        }

        public void SetOffsetData(OffsetEquipmentType offsetEquipmentType, Offset offset)
        {
            string instName;
            // Both the name lookup and the via point must succeed; otherwise nothing changes and
            // no event is raised.
            if (_offsetEquipmentNames.TryGetValue(offsetEquipmentType, out instName) && _vessel.ViaPoints.ContainsKey(instName))
            {
                var offsetVector = new Vector1
                {
                    X = offset.X,
                    Y = offset.Y,
                    Z = offset.Z
                };

                _vessel.ViaPoints[instName].SetInstallationOffset(offsetVector);

                if (NotifyOffsetDataChanged != null)
                    NotifyOffsetDataChanged(offsetEquipmentType, offset);
            }
        }

        public OffsetAndDimension GetShipData()
        {
            // The offset comes from the vessel reference point and the size from ship width and
            // length. No height is reported.
            var retValue = new OffsetAndDimension
            {
                Offset = new Offset
                {
                    X = _vessel.ReferencePoint.Installation.OffsetX,
                    Y = _vessel.ReferencePoint.Installation.OffsetY,
                    Z = _vessel.ReferencePoint.Installation.OffsetZ
                },
                Dimension = new Dimension
                {
                    Width = _vessel.ShipWidth,
                    Length = _vessel.ShipLength
                }
            };
            return retValue;
        }

        public OffsetAndRotation GetDefaultTransducerInstallationData()
        {
            var retVal = new OffsetAndRotation();
            Installation installation;

            // Same source choice as for the matrix: the via point first, otherwise the first
            // transducer.
            if (_vessel.ViaPoints.ContainsKey("TransducerOrigo"))
            {
                installation = _vessel.ViaPoints["TransducerOrigo"].Installation;
            }
            else
            {
                // Throws when there is no via point and no transducer.
                installation = _transducers.FirstOrDefault().Location.Installation;
            }

            retVal.Offset = new Offset
            {
                X = installation.OffsetX,
                Y = installation.OffsetY,
                Z = installation.OffsetZ
            };
            retVal.Rotation = new Rotation
            {
                AroundX = installation.AlphaX,
                AroundY = installation.AlphaY,
                AroundZ = installation.AlphaZ
            };
            return retVal;
        }

        public OffsetAndRotation GetRotationData(RotateableEquipmentType rotateableEquipmentType, string id = null)
        {
            string instName;
            // Returns null for an unknown type, a missing via point, a missing id or an unknown
            // transducer name. The last two cases also write a debug message.
            if (_rotatableEquipmentNames.TryGetValue(rotateableEquipmentType, out instName))
            {
                if (rotateableEquipmentType != RotateableEquipmentType.Transducer)
                {
                    if (_vessel.ViaPoints.ContainsKey(instName))
                    {
                        return GetOffsetAndRotation(_vessel.ViaPoints[instName].Installation);
                    }
                }
                else if (id != null)
                {
                    var transducer = _transducers.Find(t => t.Name == id);
                    if (transducer != null)
                    {
                        return GetOffsetAndRotation(transducer.Location.Installation);
                    }
                    MsgLog.LogDebugMessage("No installation data found for transducer with id = " + id);

                }
                else
                {
                    MsgLog.LogDebugMessage("No id supplied in request for transducer installation data");

                }
            }
            return null;
        }

        private OffsetAndRotation GetOffsetAndRotation(Installation installation)
        {
            // Angles are copied as stored, with no unit conversion.
            return new OffsetAndRotation
            {
                Offset = new Offset
                {
                    X = installation.OffsetX,
                    Y = installation.OffsetY,
                    Z = installation.OffsetZ
                },
                Rotation = new Rotation
                {
                    AroundX = installation.AlphaX,
                    AroundY = installation.AlphaY,
                    AroundZ = installation.AlphaZ
                }
            };
        }

        /// <summary>
        /// Returns transducer names for transducers, an empty array for via-point equipment, and
        /// null when the type is unknown or has no via point.
        /// </summary>
        public string[] GetAllRotationDataIds(RotateableEquipmentType rotateableEquipmentType)
        {
            string instName;
            if (_rotatableEquipmentNames.TryGetValue(rotateableEquipmentType, out instName))
            {
                if (rotateableEquipmentType == RotateableEquipmentType.Transducer)
                {
                    // Names come in list order, duplicates included.
                    return _transducers.Select(t => t.Name).ToArray();
                }
                if (_vessel.ViaPoints.ContainsKey(instName))
                {
                    return new string[0];
                }
            }
            return null;
        }

        public Offset GetOffsetData(OffsetEquipmentType offsetEquipmentType)
        {
            string instName;
            // Null when the type has no name or the via point does not exist.
            if (_offsetEquipmentNames.TryGetValue(offsetEquipmentType, out instName))
            {
                if (_vessel.ViaPoints.ContainsKey(instName))
                {
                    return new Offset
                    {
                        X = _vessel.ViaPoints[instName].Installation.OffsetX,
                        Y = _vessel.ViaPoints[instName].Installation.OffsetY,
                        Z = _vessel.ViaPoints[instName].Installation.OffsetZ
                    };
                }
            }
            return null;
        }

        public event NotifyShipDataDelegate NotifyShipDataChanged;
        public event NotifyRotationDataDelegate NotifyRotationDataChanged;
        public event NotifyOffsetDataDelegate NotifyOffsetDataChanged;
        public event NotifyDefaultTransducerInstallationDataDelegate NotifyDefaultTransducerInstallationDataChanged;

        #endregion IPhysicalConfiguration members

        #region IParameterProviderDN Members
        // IParameterProviderDN (by ParameterProviderComponent (by ParameterProvider))
        public override void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            // A full ping is built for every query, including names that fall through to the base
            // class.
            result = 0;
            // The requested time is placed in the ping before the ping is filled.
            var info = new SPingInfo {PingTime = time};
            GetPingInfo(ref info);

            if (parameterName == OwnShipParam.PositionLatString)
            {
                parameterValue = info.Latitude;
                return;
            }
            if (parameterName == OwnShipParam.PositionLongString)
            {
                parameterValue = info.Longitude;
                return;
            }
            if (parameterName == OwnShipParam.HeaveString)
            {
                parameterValue = info.Heave;
                return;
            }
            if (parameterName == OwnShipParam.RollString)
            {
                parameterValue = info.Roll;
                return;
            }
            if (parameterName == OwnShipParam.PitchString)
            {
                parameterValue = info.Pitch;
                return;
            }
            // Both heading names return the same ping heading.
            if (parameterName == OwnShipParam.HeadingString ||
                parameterName == OwnShipParam.MRUHeadingString)
            {
                parameterValue = info.Heading;
                return;
            }
            if (parameterName == OwnShipParam.SpeedString)
            {
                parameterValue = info.Speed;
                return;
            }
            // Any other name goes to the base provider, which sets result itself.
            base.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }
        #endregion

        #region IHistoryList
        public IHistoryList<HistoryPoint> TrackLineHistory => _vessel.TrackLineHistory;
        #endregion

        public AvailableSensor[] GetAvailableSensorList()
        {
            if (_dynamicSensorManager != null)
            {
                return _dynamicSensorManager.AvailableSensorList;
            }
            return null;
        }

        public ConfiguredSensor[] GetConfiguredSensorList()
        {
            if (_dynamicSensorManager != null)
            {
                // Null without a manager. ClearSensorsConfiguration and the motion location
                // helpers then do nothing.
                return _dynamicSensorManager.ConfiguredSensorList;
            }
            return null;
        }

        private void UpdateListsAndEvents()
        {
            // Each present component rebuilds its value lists, motion data re-adds its event
            // handlers, and SensorListChanged is raised last.
            if (_navigation != null)
            {
                _navigation.UpdateValueLists();
            }
            if (null != _environment)
            {
                _environment.UpdateValueLists();
            }
            if (_motionData != null)
            {
                _motionData.AddMotionEventHandlers();
            }
            if (_cableCounter != null)
            { 
                _cableCounter.UpdateValueLists();
            }
            if (_waterLevel != null)
            {
                _waterLevel.UpdateValueLists();
            }
            if (_dropKeel != null)
            {
                _dropKeel.UpdateValueLists();
            }
            if (_remoteControl != null)
            {
                _remoteControl.UpdateValueLists();
            }
            if (_soundVelocityProfile != null)
            {
                _soundVelocityProfile.UpdateValueLists();
            }

            if (SensorListChanged != null)
            {
                SensorListChanged(this, new EventArgs());
            }
        }

        private void ResetListsAndEvents()
        {
            // Mirror of UpdateListsAndEvents: each present component clears its lists, motion data
            // drops its handlers, and SensorListChanged is raised.
            if (_navigation != null)
            {
                _navigation.ResetValueLists();
            }
            if (_environment != null)
            {
                _environment.ResetValueLists();
            }
            if (_motionData != null)
            {
                _motionData.ResetMotionEventHandlers();
            }
            if (_cableCounter != null)
            {
                _cableCounter.ResetValueLists();
            }
            if (_waterLevel != null)
            {
                _waterLevel.ResetValueLists();
            }
            if (_dropKeel != null)
            {
                _dropKeel.ResetValueLists();
            }
            if (_remoteControl != null)
            {
                _remoteControl.ResetValueLists();
            }
            if (_soundVelocityProfile != null)
            {
                _soundVelocityProfile.ResetValueLists();
            }

            if (SensorListChanged != null)
            {
                SensorListChanged(this, new EventArgs());
            }        
        }

        /// <summary>
        /// On entry to replay, each navigation source is saved and set to "Auto". On return, a
        /// source is restored only if it is still "Auto", so a choice the user made during replay
        /// stays.
        /// </summary>
        private void SetNavigationSources(bool replay)
        {
            const string AutoSource = "Auto";

            // Example: position "A" and heading "B" are saved before replay and both become
            // "Auto". If heading is changed to "C" during replay, leaving replay restores position
            // "A" and keeps heading "C".
            if (replay)
            {
                _previousCurrentPositionSource = CurrentPositionSource;
                CurrentPositionSource = AutoSource;
                _previousCurrentHeadingSource = CurrentHeadingSource;
                CurrentHeadingSource = AutoSource;
                _previousCurrentSpeedSource = CurrentSpeedSource;
                CurrentSpeedSource = AutoSource;
                _previousCurrentVesselDepthSource = CurrentVesselDepthSource;
                CurrentVesselDepthSource = AutoSource;
                _previousCurrentEchoDepthSource = CurrentEchoDepthSource;
                CurrentEchoDepthSource = AutoSource;
            }
            else
            {
                if (CurrentPositionSource == AutoSource)
                    CurrentPositionSource = _previousCurrentPositionSource;
                if (CurrentHeadingSource == AutoSource)
                    CurrentHeadingSource = _previousCurrentHeadingSource;
                if (CurrentSpeedSource == AutoSource)
                    CurrentSpeedSource = _previousCurrentSpeedSource;
                if (CurrentVesselDepthSource == AutoSource)
                    CurrentVesselDepthSource = _previousCurrentVesselDepthSource;
                if (CurrentEchoDepthSource == AutoSource)
                    CurrentEchoDepthSource = _previousCurrentEchoDepthSource;
            }
        }

        private void UnsubscribeToMotionLocationChange()
        {
            if (_motionData == null)
            {
                return;
            }

            var configSensorList = GetConfiguredSensorList();

            if (configSensorList != null)
            {
                // Walks every telegram of every configured sensor and unsubscribes once per motion
                // telegram. A sensor with two motion telegrams is unsubscribed twice, matching
                // SubscribeToMotionLocationChange.
                foreach (var con in configSensorList)
                {
                    foreach (var tele in con.SensorBase.Telegrams)
                    {
                        if (tele.Groups == OwnShipParam.MotionDataString)
                        {
                            _vessel.UnSubscribeLocationChange(con.CustomName, _motionData.Mru_InstallationUpdateEvent);
                        }
                    }
                }
            }
        }

        private void SubscribeToMotionLocationChange()
        {
            if (_motionData == null)
            {
                return;
            }

            var configSensorList = GetConfiguredSensorList();

            if (configSensorList != null)
            {
                // Subscribes with the sensor's custom name as the via point location, once per
                // matching motion telegram.
                foreach (var con in configSensorList)
                {
                    foreach (var tele in con.SensorBase.Telegrams)
                    {
                        if (tele.Groups == OwnShipParam.MotionDataString)
                        {
                            _vessel.SubscribeLocationChange(con.CustomName, _motionData.Mru_InstallationUpdateEvent);

                        }
                    }
                }
            }     
        }

        /// <summary>
        /// Order matters: unsubscribe, reset, change, rebuild, resubscribe, so motion location
        /// handlers always match the current sensor list. SensorListChanged fires twice per call.
        /// </summary>
        public ConfiguredSensor AddConfiguredSensor(ConfiguredSensor configuredSensor, List<string> telegramConfiguration, bool save)
        {
            UnsubscribeToMotionLocationChange();

            ConfiguredSensor configuredSensorNew = null;

            ResetListsAndEvents(); // <- for subscribtion

            if (_dynamicSensorManager != null)
            {
                // Without a manager nothing is added and null is returned, but the lists are still
                // reset and rebuilt.
                configuredSensorNew = _dynamicSensorManager.AddConfiguredSensor(configuredSensor, _telegrams, _vessel.ViaPoints, telegramConfiguration, save);
            }

            UpdateListsAndEvents();

            SubscribeToMotionLocationChange();

            return configuredSensorNew;
        }

        public void RemoveConfiguredSensor(ConfiguredSensor configuredSensor, bool save)
        {
            UnsubscribeToMotionLocationChange();

            ResetListsAndEvents(); // <- for subscribtion

            if (_dynamicSensorManager != null)
            {
                // Without a manager nothing is removed, but the lists are still reset and rebuilt.
                _dynamicSensorManager.RemoveConfiguredSensor(configuredSensor, _telegrams, _vessel.ViaPoints, save);
            }

            UpdateListsAndEvents();

            SubscribeToMotionLocationChange();
        }

        public List<string> GetSourceTelegrams(string sourceType)
        {
            if (_dynamicSensorManager != null)
            {
                List<string> returnList = null;

                // Null when the manager gives no list, as it is when there is no manager at all.
                var telegrams = _dynamicSensorManager.GetSourceTelegrams(sourceType, _telegrams);

                if (telegrams != null)
                {
                    returnList = new List<string>();

                    foreach (var con in telegrams)
                    {
                        // Drops the text from the last '@' onward, for example "GGA@Port1" becomes
                        // "GGA".
                        var index = con.LastIndexOf("@");
                        var retString = con;

                        if (index >= 0)
                        {
                            retString = con.Remove(index);
                        }

                        returnList.Add(retString);
                    }
                }
                return returnList;
            }
            return null;
        }

        public void MoveSourceTelegramsUp(string sourceType, List<string> telegramList, string telegramToMove)
        {
            if (_dynamicSensorManager != null)
            {
                // The manager does the reordering with the telegram map. Without a manager nothing
                // moves.
                _dynamicSensorManager.MoveSourceTelegramsUp(sourceType, _telegrams, telegramList, telegramToMove);
            }
        }

        public void MoveSourceTelegramsDown(string sourceType, List<string> telegramList, string telegramToMove)
        {
            if (_dynamicSensorManager != null)
            {
                _dynamicSensorManager.MoveSourceTelegramsDown(sourceType, _telegrams, telegramList, telegramToMove);
            }
        }

        public void LoadSensorsConfiguration()
        {
            var dynamicManagerConfig = _dynamicSensorManager as IDynamicSensorManagerConfiguration;
            if (null != dynamicManagerConfig)
            {
                // Each stored sensor is added without saving, so SensorListChanged fires twice per
                // sensor.
                var configList = dynamicManagerConfig.LoadSensorConfigurationFromConfig();

                if (configList != null)
                {
                    foreach (var configuredSensor in configList)
                    {
                        AddConfiguredSensor(configuredSensor, null, false);
                    }
                }

                // Device settings are read only when the manager supports configuration and a
                // config storage exists.
                if (ConfigStg != null)
                {
                    _remoteControl?.LoadConfiguration(ConfigStg.Clone("RemoteControl"));
                    _cableCounter?.LoadConfiguration(ConfigStg.Clone("CableCounter"));
                    _waterLevel?.LoadConfiguration(ConfigStg.Clone("WaterLevel"));
                    _dropKeel?.LoadConfiguration(ConfigStg.Clone("DropKeel"));
                    _soundVelocityProfile?.LoadDynamicConfiguration(ConfigStg.Clone("SoundVelocityProfile"));
                    (_navigation.DistanceLog as IComponentRunControl)?.LoadConfiguration(ConfigStg.Clone("DistanceLog"));


                }
            }
        }

        /// <summary>
        /// Works on the array returned by the manager, which RemoveConfiguredSensor may change.
        /// </summary>
        public void ClearSensorsConfiguration()
        {
            var configSensorList = GetConfiguredSensorList();

            if (configSensorList != null)
            {
                foreach (var con in configSensorList)
                {
                    // Removed without saving, so the stored configuration keeps these sensors.
                    RemoveConfiguredSensor(con, false);
                }
            }
        }

        public void SaveSensorsConfiguration()
        {
            var dynamicManagerConfig = _dynamicSensorManager as IDynamicSensorManagerConfiguration;
            if (null != dynamicManagerConfig)
            {
                // SensorListChanged below is raised even when there is no manager to save.
                dynamicManagerConfig.SaveSensorConfigurationToConfig();
            }

            if (SensorListChanged != null)
            {
                SensorListChanged(this, new EventArgs());
            }
        }
        public void GetPositionForTransducer(string channelIdLong, ulong pingTime, out double latDeg, out double lonDeg)
        {
            // Uses the manager's own transducer list, depth lookup and position transform.
            GetPositionForTransducerImpl(_transducers, _transducerDepths, _positionTransform, channelIdLong, pingTime, out latDeg, out lonDeg);
        }

        /// <summary>
        /// The sensors each component reports as actually in use, next to the configured source
        /// names above.
        /// </summary>
        public string CurrentPositionSensor => _navigation.InstrumentPosition;

        public string CurrentMotionSensor => _motionData.ActualMotionDataSourceUsed;

        public string CurrentCableLengthSensor => _cableCounter.ActualCableLengthSourceUsed;

        public string CurrentWaterLevelSensor => _waterLevel.ActualWaterLevelSourceUsed;

        public string CurrentDropKeelSensor => _dropKeel.ActualDropKeelSourceUsed;

        public string CurrentRemoteControlSensor => _remoteControl.ActualRemoteControlSourceUsed;

        public string CurrentSoundVelocityProfileSensor => _soundVelocityProfile.ActualSoundVelocityProfileSourceUsed;
        /// <summary>
        /// Falls back to the vessel position when the channel has no transducer. Otherwise the
        /// transducer offsets plus any extra offset are moved into world coordinates using roll,
        /// pitch and heading at the ping time.
        /// </summary>
        internal void GetPositionForTransducerImpl(List<Transducer> transducers, ITransducerDepths transducerDepths,
            IPositionTransform positionTransform,
            string channelIdLong, ulong pingTime, out double latDeg, out double lonDeg)
        {
            var pingInfo = new SPingInfo {PingTime = pingTime};
            // The ping is filled at the requested time and supplies the vessel position and the
            // attitude used below.
            GetPingInfo(ref pingInfo);

            latDeg = pingInfo.Latitude;
            lonDeg = pingInfo.Longitude;

            var transducerInst = transducerDepths?.GetTransducer(channelIdLong);

            // With no depth lookup, or no transducer for the channel, the vessel position is
            // returned as it is.
            if (transducerInst == null)
            {
                return;
            }

            positionTransform.SetMru(pingInfo.Roll, pingInfo.Pitch, pingInfo.Heading);
            // The vessel position is set at height 0, and the height that Tcs2World gives back is
            // not returned.
            positionTransform.SetPosition(pingInfo.Latitude, pingInfo.Longitude, 0);

            latDeg = 0;
            lonDeg = 0;
            var heightBelowGeoid = 0.0;

            positionTransform.Tcs2World(transducerInst.XOffsetWithExtraOffset, transducerInst.YOffsetWithExtraOffset, transducerInst.ZOffsetWithExtraOffset, out latDeg, out lonDeg, out heightBelowGeoid);
        }
        #region IOwnShipSensorInfo
        public bool IsDynamicSensorUsed()
        {
            bool returnValue = false;

            if (_dynamicSensorManager != null)
            {
                returnValue = _dynamicSensorManager.IsDynamicSensorUsed();
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the subscription path of the first configured telegram with that custom name, or
        /// an empty string when there is none.
        /// </summary>
        public string GetTelegramSubscriptionPath(string telegram)
        {
            var subPath = string.Empty;
            var configSensorList = GetConfiguredSensorList();

            if (configSensorList != null)
            {
                foreach (var con in configSensorList)
                {
                    if (con.ConfiguredTelegrams != null)
                    {
                        foreach (var tel in con.ConfiguredTelegrams)
                        {
                            if (telegram == tel.CustomName)
                            {
                                // The first non-empty match wins: the inner break ends the
                                // telegram loop and the check below ends the sensor loop. A match
                                // whose path is empty does not stop the search.
                                subPath = tel.SubscriptionPath;
                                break;
                            }
                        }
                    }

                    if (subPath != string.Empty)
                        break;
                }
            }
            return subPath;
        }

        public bool IsTelegramSourceUsed(string telegram)
        {
            var returnValue = false;
            var configSensorList = GetConfiguredSensorList();

            if (configSensorList != null)
            {
                foreach (var con in configSensorList)
                {
                    if (con.ConfiguredTelegrams != null)
                    {
                        // True on the first sensor that holds a telegram with that custom name.
                        // Sensors without configured telegrams are skipped.
                        var tele = con.ConfiguredTelegrams.ToList().Find(f => f.CustomName == telegram);

                        if (tele != null)
                        {
                            returnValue = true;
                            break;
                        }
                    }
                }
            }
            return returnValue;
        }

        public ConfiguredSensor GetConfiguredSensor(string telegramName)
        {
            if (_dynamicSensorManager != null)
            {
                return _dynamicSensorManager.GetConfiguredSensor(telegramName);
            }
            return null;
        }

        #endregion IOwnShipSensorInfo

        public bool ApplyInducedHeave => _applyInducedHeave;

        public bool IsPositionValid()
        {
            return _navigation.IsPositionValid();
        }

        /// <summary>
        /// Valid when either navigation or the motion sensor has a valid heading.
        /// </summary>
        public bool IsHeadingValid()
        {
            return _navigation.IsHeadingValid() || _motionData.IsHeadingValid();
        }

        public event EventHandler<DepthEventArgs> WaterLevelUpdateEvent
        {
            // These events forward add and remove to the owning component, so the handlers live on
            // that component.
            add { _waterLevel.WaterLevelUpdateEvent += value; }
            remove { _waterLevel.WaterLevelUpdateEvent -= value; }
        }

        public event EventHandler<LengthEventArgs> CableCounterCableLengthUpdateEvent
        {
            add { _cableCounter.CableLengthUpdateEvent += value; }
            remove { _cableCounter.CableLengthUpdateEvent -= value; }
        }

        public event EventHandler<TransformationEventArgs> CableCounterCableInstallationUpdateEvent
        {
            add { _cableCounter.CableInstallationUpdateEvent += value; }
            remove { _cableCounter.CableInstallationUpdateEvent -= value; }
        }

        public event EventHandler<MotionDataEventArgs> MotionDataEvent
        {
            add { _motionData.MotionDataEvent += value; }
            remove { _motionData.MotionDataEvent -= value; }
        }

        public event EventHandler<PositionUpdateEventArgs> NavigationPositionUpdateEvent
        {
            add { _navigation.PositionUpdateEvent += value; }
            remove { _navigation.PositionUpdateEvent -= value; }
        }

        public event EventHandler<DepthEventArgs> NavigationDepthUpdateEvent
        {
            add { _navigation.DepthUpdateEvent += value; }
            remove { _navigation.DepthUpdateEvent -= value; }
        }

        public event Action<SpeedValueWithTimeStamp> NavigationSpeedUpdateEvent
        {
            add { _navigation.SpeedChanged += value; }
            remove { _navigation.SpeedChanged -= value; }
        }

        public event Action<CourseValueWithTimeStamp> NavigationCourseUpdateEvent
        {
            add { _navigation.CourseChanged += value; }
            remove { _navigation.CourseChanged -= value; }
        }

        /// <summary>
        /// This forwards the cable counter's installation event.
        /// </summary>
        public event EventHandler<TransformationEventArgs> TransducerInstallationUpdateEvent
        { 
            add { _cableCounter.CableInstallationUpdateEvent += value; }
            remove { _cableCounter.CableInstallationUpdateEvent -= value; }
        }

        public double GetTransducerDepthBelowSurface(string channelIdLong, ulong time, bool applyHeave)
        {
            var retVal = 0d;
            if (_transducerDepths != null)
            {
                // 0 without transducer depths.
                retVal = _transducerDepths.GetTransducerDepthBelowSurface(channelIdLong , time, applyHeave);
            }

            return retVal;
        }

        public void SetTransducerDepthFromOldReplayFiles(string channelIdLong, double TransducerDepthFromOldReplayFiles)
        {
            _transducerDepths.SetTransducerDepthFromOldReplayFiles(channelIdLong , TransducerDepthFromOldReplayFiles);
        }

        /// <summary>
        /// With a loaded configuration the lookup goes through transducer depths by channel id;
        /// otherwise the channel id is matched against the transducer custom names.
        /// </summary>
        public ITransducer2 GetTransducer(string channelIdLong)
        {
            if (IsTransducerConfigurationAvailable())
            {
                // Null when transducer depths is missing or does not know the channel.
                return _transducerDepths?.GetTransducer(channelIdLong);
            }
            // The first transducer whose custom name equals the channel id, or null.
            return GetAvailableTransducers().ToList().Find(tr => tr.CustomName == channelIdLong);
        }

        public bool IsTransducerConfigurationAvailable()
        {
            return _isTransducerConfigurationAvailable;
        }
    }
}

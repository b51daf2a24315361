/*
 * Builds the own ship manager's sub-objects around one telegram usage map and later hands each of
 * them the component integrator's services. The constructor creates the parts in dependency order
 * and wires their events: navigation data goes to a cyclic timer, motion data is sampled by an
 * input timer, and draft, bottom depth, motion and sound velocity events reach handlers of this
 * class. The parameters of the manager and its motion data are registered through Add at
 * construction. The vessel's and navigation's parameters are registered in OnAcquireServices,
 * which relies on every field the constructor set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Dataset;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Timers;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.DynamicSensorManager;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.SensorConfigInfos;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Construction and service acquisition of the own ship manager: it builds every sub-object
    /// around one telegram usage map, publishes their parameters through itself
    /// (IParameterProviderWrapper) and hands each the services when the component manager does.
    /// </summary>
    public partial class OwnShipManager : IParameterProviderWrapper
    {
        /// <summary>
        /// The telegram usage map, dynamic sensor manager and position transform may be given (as
        /// tests do); null builds the manager's own.
        /// </summary>
        internal OwnShipManager(ITelegramUsageMapComponent telegrams, IDynamicSensorManager dynamicSensorManager, IPositionTransform positionTransform)
        {
            // Built first because most of the sub-objects below take _telegrams in their
            // constructors. With a null argument the map is created with this manager.
            _telegrams = telegrams ?? new TelegramUsageMap(this);
            _dynamicSensorManager = dynamicSensorManager ?? new DynamicSensorManager.DynamicSensorManager();
            _positionTransform = positionTransform ?? new PositionTransform();

            _vessel = new Vessel();
            _transducers = new List<Transducer>();
            // Every value of each enum is offered, so these lists change when enum members are
            // added or removed.
            _availableTransducerMountings = Enum.GetValues(typeof(enumTransducerMounting)).Cast<Enum>().ToList();
            _availableTransducerOrientations = Enum.GetValues(typeof(enumTransducerOrientation)).Cast<Enum>().ToList();

            // Created before _navigation, whose object initializer assigns it.
            _motionData = new MotionData(_telegrams);
            _navigation = new Navigation(_telegrams, this)
            {
                MyVessel = _vessel,
                MotionData = _motionData
            };
            _environment = new Environment(_telegrams);
            // OnAcquireServices goes through this list, so it serves only the single environment
            // created above.
            _environmentList = new List<Environment> { _environment };
            _sensorConfigInfo = new SensorConfigInfo();
            // The publisher gets its transducer list in OnAcquireServices, not here.
            _physicalConfigPublisher = new PhysicalConfigPublisher(_vessel);
            _remoteControl = new RemoteControl(_telegrams, this);
            _cableCounter = new CableCounter(_telegrams, this);
            _waterLevel = new WaterLevel(_telegrams, this);
            _dropKeel = new DropKeel(_telegrams, this);
            // Reads the water level, drop keel and motion data, so those three must already exist.
            _transducerDepths = new TransducerDepths(_waterLevel, _dropKeel, _motionData);
            _soundVelocityProfile = new SoundVelocityProfile(_telegrams, this);
            _soundVelocityProfile.SoundVelocityProfileDataEvent += SoundVelocityProfile_SoundVelocityProfileDataEvent;

            // Only becomes usable in OnAcquireServices, where OperationModeChanged is hooked only
            // if Init succeeds.
            _operationControlObserver = new OperationControlObserver(0, 0);
            _datasetSubscriber = new DatasetSubscriber<IPingInfoDataset> { NewDatasetCallback = NewDatasetCallback };

            _navDataCallbacks = new Dictionary<NotifyNavigationDataDelegate, ICallback<NavigationDataWithTimeStamp>>();
            _motionDataCallbacks = new Dictionary<NotifyMotionDataDelegate, ICallback<MotionDataWithTimeStamp>>();
            _navDataTimer = new CyclicTimer<NavigationDataWithTimeStamp>(TimeSpan.FromSeconds(NavUpdateInterval));
            // The lambda pulls the current motion data whenever the timer asks for it, instead of
            // receiving it pushed.
            _motionDataTimer = new InputTimer<MotionDataWithTimeStamp>(TimeSpan.FromSeconds(MotionUpdateInterval),
                () => _motionData.CurrentMotionDataWithTimeStamp);
            // The null-conditional call drops navigation data whenever _navDataTimer is null at
            // the moment the event fires.
            _navigation.NavigationDataChanged += navigationData => _navDataTimer?.ReceiveData(navigationData);

            _draftSensorDataDelegates = new List<NotifyDraftSensorDataDelegate>();
            _bottomDepthDataDelegates = new List<NotifyBottomDepthDataDelegate>();
            _navigation.DraftSensorDataChanged += _navigation_DraftSensorDataChanged;
            _navigation.BottomDepthDataChanged += _navigation_BottomDepthDataChanged;
            _motionData.MotionDataEvent += MotionDataMotionDataEvent;

            // The via points of the vessel configuration carry the equipment names; the sonar
            // origo is the "TransducerOrigo" point.
            _offsetEquipmentNames = Enum.GetValues(typeof(OffsetEquipmentType)).Cast<OffsetEquipmentType>()
                .ToDictionary(type => type, type => type == OffsetEquipmentType.SonarOrigo ? "TransducerOrigo" : type.ToString());
            // Unlike the offset names, every rotatable equipment name is exactly its enum name.
            _rotatableEquipmentNames = Enum.GetValues(typeof(RotateableEquipmentType)).Cast<RotateableEquipmentType>()
                .ToDictionary(type => type, type => type.ToString());

            _debug = new IntParameter();
            // The debug level starts at 0; later changes go to _debug_ValueChanged.
            Add(_debug.Initialize("Debug", "Debug level of the own ship navigation", 0));
            _debug.ValueChanged += _debug_ValueChanged;
            // Passing Add lets the motion data publish its parameters as parameters of this
            // manager.
            _motionData.AddParametersToOwner(Add);

            ParameterAcquisition += OwnShipManagerParameterAcquisition;
            ParameterChanging += OwnShipManagerParameterChanging;
        }

        /// <summary>
        /// Sub-objects get the services in the order they depend on each other: the telegram map
        /// first (its subscriber), then the navigation and motion, the environment, the sensors and
        /// the transducers, and the dynamic sensor manager, whose configured sensors are loaded once
        /// it has the sensor control.
        /// </summary>
        protected override bool OnAcquireServices()
        {
            // Set before the vessel acquires its services, so the vessel can already call back
            // into this manager then.
            _vessel.OwnshipUtility = this;
            // The shared map acquires first, because every sub-object below reads telegrams
            // through it.
            _telegrams.AcquireServices(Integrator);
            ((IComponentRunControl)_vessel).AcquireServices(Integrator);
            // The vessel's parameters are added only after it has its services.
            _vessel.AddParametersToOwner(Add);

            _navigation.AcquireServices(Integrator);
            _navigation.AddParametersToOwnerForBackwardCompatibility(Add);
            _motionData.AcquireServices(Integrator);

            foreach (IComponentRunControl environment in _environmentList)
            {
                environment.AcquireServices(Integrator);
            }

            // Assigning the list shares the same List instance, so the publisher sees the
            // transducers this manager holds.
            _physicalConfigPublisher.Transducers = _transducers;
            _physicalConfigPublisher.AcquireServices(Integrator);
            _remoteControl.AcquireServices(Integrator);
            _cableCounter.AcquireServices(Integrator);
            _waterLevel.AcquireServices(Integrator);
            _dropKeel.AcquireServices(Integrator);
            _soundVelocityProfile.AcquireServices(Integrator);
            _transducerDepths.AcquireServices(Integrator);

            // Only the transducers in the list at this moment acquire services here.
            foreach (var transducer in _transducers)
            {
                transducer.AcquireServices(Integrator);
            }

            // The && short-circuits. IsDynamicSensorUsed is asked only after the dynamic sensor
            // manager acquired its services. The configured sensors are loaded only when both are
            // true.
            if (((IComponentRunControl)_dynamicSensorManager).AcquireServices(Integrator) && IsDynamicSensorUsed())
            {
                LoadSensorsConfiguration();
            }

            _datasetSubscriber.Publisher = LocateService<IDatasetPublisher>();
            // The handler is attached only when Init reports success, so a failed Init leaves mode
            // changes unobserved.
            if (_operationControlObserver.Init(Integrator))
            {
                _operationControlObserver.OperationModeChanged += OnOperationModeChanged;
            }

            // Apart from the dynamic sensor manager's, the sub-objects' AcquireServices results do
            // not affect this return value.
            return base.OnAcquireServices();
        }
    }
}

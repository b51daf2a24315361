using System;
using System.Windows;
using System.Runtime.InteropServices;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum Accelerate
    {
        No = 0,
        OneStep = 1,
        OneStepUpdate = 2,
        SmallStep = 3,
        LargeStep = 4,
        // The button states the menu buttons (031) step with.
        Released,
        PressedStop,
        PressedSmall,
        PressedLarge,
        PressedFree
    }

    public delegate void ActivationChangedEventHandler (bool isActivated);

    public delegate void ActiveViewChangedDelegate (string viewName, ViewType viewType);
    public delegate void ActiveSourceApplicationChangedHandler(string applicationSourceName);
    public delegate void AdcDepthChangedHandler (AdcDepthEventArgs adcDepth);
    public delegate void AdcStatusChangedHandler(AdcStatusEventArgs adcStatus);
    /// <summary>
    /// Where a page goes in its options group; the callers' other names are aliases of the two places.
    /// </summary>
    public enum AddPosition {  First, Last, AtTheTop = First, Beginning = First, AtTheBottom = Last, BOTTOM = Last, After = Last }
    public enum AddSiblingPosition { First, Last, Before, After }
    public delegate void AlarmChangedHandler(IAlarmItemInfo[] alarmStatus);
    public enum AngleType { No, Radians, Degrees, Bearing, UnknownAngle = No, RadAngle = Radians, DegreesAngle = Degrees }
    public delegate void AttributeChangeEventHandler (Object sender, AttributeChangeEventArgs args);
    public enum AutoSearchBearingSource
    {
        None = 0,
        TxBearing = 1,
        AudioBearing = 2
    }
    public delegate void BackingParameterChangedEventHandler(Object sender, ParameterChangedEventArgs args);

    public struct BeamFormerBiteConfig
    {
        public BiteTxConfig TxConfig;
        public BiteRxConfig RxConfig;
    }
    public delegate void BeamFormerInfoEventHandler(object sender, string beamformerInfo);
    public delegate void BeamFormerServiceApplicationEventHandler(IBeamFormerServiceApplication application);

    public struct BiteRxConfig
    {
        public int FirstSample;
        public int LastSample;
        public int DecimationFactor;
        public int DecimationMethod;
        public BiteType Type;
        public BiteProcessingType ProcessingType;
    }
    public struct BiteTxConfig
    {
        public float TestSignalAmplitude;
        public float TestSignalFrequency;
        public int TxVoltageCurrent;
    }
    /// <summary>
    /// This enum is exposed to COM with a fixed GUID, so keep its member order; Amplitude is 0 and
    /// Complex is 1.
    /// </summary>
    [ComVisible(true)]
    [Guid("2400DF57-ED55-4459-8014-7A25621B6409")]
    public enum BiteType { Amplitude, Complex }
    public delegate void BlinkChanged(object sender, BlinkChangedEventArgs e);
 
    public delegate double CalculateViewScaleDelegate(Size newViewPort, IViewTransformation currentScale);
    public delegate IVector3 CalculateViewScaleVectorDelegate(Size newViewPort, IViewTransformation currentScale);
    public delegate IVector3 CameraTargetDelegate(IViewTransformation viewTransformation, IGeoObjectsFactory geoObjectsFactory, IVector3 centerOffset);
    public enum CameraControlSource { PingTimeDriven, OwnShipDriven }
    public enum CameraType 
    {   Basic, 
        PingCenter, 
        TransducerForward, 
        TransducerForwardFixedSurfaceLine, 
        TransducerCenter, 
        TrueMotion,
        Slice,
        WorldPos,
        TransducerInstallation
    }
    /// <summary>
    /// The values start at 1, so default(ChangeType) is 0, which is not a named member.
    /// </summary>
    public enum ChangeType
    {
        PCT_REMOTE = 1,
        PCT_LOCAL = 2,
        WithSubscription,
        Attribute,
        EthernetGUIChange,
        PARAMETER_ERROR,
        CHANGED_UNSUBSCRIBED,
        // Raised by the menu's plug-in and command-target providers (031) and by the core.
        OnSubscribe,
        freeRunningChange,
        Disconnected,
        DataChanged,
        // The kind 050's output forms test for a number value change.
        Number,
        // The names 006's port forms and 050's line output list test for an edit made here.
        EDIT_ERROR = WithSubscription,
        Element = WithSubscription,
        // The name 050's output forms test for an edit made here.
        CurrentUser = WithSubscription,
        // The names 008's handlers test for an edit made here: a local SetValue raises WithSubscription.
        Me = WithSubscription,
        Self = WithSubscription,
        UserControl = WithSubscription,
        OperatorChange = WithSubscription,
        MainOperation = WithSubscription,
        Apply = WithSubscription,
        Stale = WithSubscription,
        Invalid = WithSubscription,
        // The names 033's and 058's handlers skip: the echo of the form's own SetValue.
        pull = WithSubscription,
        NoSource = WithSubscription,
        // The name 043's handlers test for the read-back of the page's own SetValue.
        ControlReadback = WithSubscription,
        // The names 027's handlers test: an edit made here, and a value the server sends (a
        // change, a load with its attributes).
        Local = WithSubscription,
        Remote = PCT_REMOTE,
        Changed = PCT_REMOTE,
        load = PCT_REMOTE,
        // The names 041's view models test for: an edit made here and a value from the server.
        Value = WithSubscription,
        FromTopside = PCT_REMOTE,
        // The names 015's ping dialogs test for: an edit made here and a value the server sends.
        ValueSetByUser = WithSubscription,
        UserChanged = WithSubscription,
        PreMultiset = WithSubscription,
        ValueSet = PCT_REMOTE,
        // The names 054's handlers test for a parameter whose subscription has ended.
        Terminated = CHANGED_UNSUBSCRIBED,
        Delete = CHANGED_UNSUBSCRIBED,
        // The names 006's and 051's handlers skip: a parameter that has been removed.
        Remove = CHANGED_UNSUBSCRIBED,
        TransducerDeleted = CHANGED_UNSUBSCRIBED,
        // An attribute change, which carries the Maximum and Minimum attributes.
        FullCircle = Attribute,
        SET_ATTRIBUTE = Attribute,
        // The names 063's forms test for: a value from the source (on subscribing or written
        // there), an edit made here, and an attribute update.
        Initial = PCT_REMOTE,
        Initialized = PCT_REMOTE,
        Subscribed = PCT_REMOTE,
        DirectWrite = PCT_REMOTE,
        UserTemporary = WithSubscription,
        Updated = Attribute,
        // The names 002's and 049's handlers test for a value the server sends, and 049's for an
        // edit made here.
        User = PCT_REMOTE,
        IndividualParameterValueSet = PCT_REMOTE,
        ValueChanged = PCT_REMOTE,
        Applied = WithSubscription
    }
    public delegate void ChangesEventHandler(bool hasChanges);
    public delegate void ClosePane(IPaneViewBase pane);
    public delegate void CommunicationChangedHandler(ICraneAndWinchCommunication newComm, ICraneAndWinchCommunication oldComm);
    public enum ConfigurationStatus
    {
        StatusOK = 0,
        StatusWarning = 1,
        StatusError = 2,
        // The names 015's ping dialog switches on.
        OK = StatusOK,
        Warning = StatusWarning,
        Error = StatusError
    }
    public delegate void ConfigurePane(IPaneViewBase pane);
    public delegate void ConnectedChangedHandler(bool isConnected);
    public enum ContextType { Button, Tabs }
    /// <summary>
    /// The numeric values are explicit, so changing or reusing them changes which alarm a number
    /// refers to.
    /// </summary>
    public enum CraneAndWinchAlarms
    {
        ALM_HYD_PWF = 0,
        ALM_HEAT_WINCH_PWF = 1,
        ALM_PILOT_PWF = 2,
        ALM_BASEUNIT_PWF = 3,
        ALM_HEAT_CAB_PWF = 4,
        ALM_WINCH_PV_PWF = 5,
        ALM_TROLLEY_PV_PWF = 6,
        ALM_CRANE_PV_PWF = 7,
        ALM_RADIO_FAILURE = 8,
        ALM_EARTH_FAILURE = 9,
        ALM_HYD_FAILURE = 10,
        ALM_EMG_ACTIVE = 11,
        ALM_HYD_TEMP_HH = 12,
        ALM_CABLE_LENGTH_SYNC = 13,
        ALM_MAX_CABLE = 14,
        ALM_CABLE_ERROR1 = 15,
        ALM_CABLE_ERROR2 = 16,
        ALM_HYD_TEMP_H = 17,
        ALM_COM_CIC = 18,
        ALM_HYD_TEMP_W = 19,
        ALM_SYS_EMG_LIFT = 20,
        ALM_ELU_LIMIT_REACHED = 21,
        ALM_COMMUNICATION = 22,
        ALM_OPC_SERVER = 23,
        ALM_SIMULATOR = 24
    }
    public enum CraneAndWinchStatus { NoContact, Contact }
    public delegate void CraneAndWinchStatusChangedHandler(CraneAndWinchStatusEventArgs craneAndWinchStatus);
    public enum CraneAndWinchType
    {
        Normal = 0,
        Simulation = 1,
        Replay = 2
    }
    /// <summary>
    /// Sequential layout with Pack = 1 means there is no padding: the int WindDirection is followed
    /// directly by doubles. Field order and types must match the native side.
    /// </summary>
    [ComVisible(true)]
    [Guid("2D5F6334-344D-460A-BFF1-C932503558E8")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CurrentEnvironmentValues
    {
        public double WindSpeed;
        public int WindDirection;
        public double SoundVelocity;
        public double SoundVelocityAtTransducer;
        public double SoundVelocityAtTransducerProbe;
        public double WaterTemperature;
        public double Salinity;
        public double Acidity;
    }

    public enum CursorKey
    {
        Enter,
        Left,
        Right,
        Up,
        Down,
        Esc
    }

    public delegate void DataProviderAttributeChanged (object value, string attributeName);
    /// <summary>
    /// filetime is a UInt64 timestamp that comes with each value.
    /// </summary>
    public delegate void DataProviderValueChanged<T> (T value, UInt64 filetime);
}

using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

    #region Processing

    /// <summary>
    /// Data specific to a given ping + data needed to interpret a given amount of sonar beam data
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")] 
    public struct SonarDataPackage
    {
        /// <summary>
        /// A string giving the name of the fan
        /// </summary>
        [DataMember] public string FanName;
        /// <summary>
        /// A timestamp giving the system time when the ping starts
        /// </summary>
        [DataMember] public Time PingTime;
        /// <summary>
        /// The ping number of the data. Used to co-locate pings from beams and samples regardless of arrival time/order
        /// </summary>
        [DataMember] public int PingNumber;
        /// <summary>
        /// The start index of the samples
        /// </summary>
        [DataMember] public int StartIndex;
        /// <summary>
        /// The total number of Rx Beams in this fan
        /// </summary>
        [DataMember] public int BeamsInFan;

        /// <summary>
        /// The total number of samples for the beams
        /// </summary>
        [DataMember] public int TotalNumberOfSamplesForBeams;
        /// <summary>
        /// The number of samples in each beam for this package
        /// </summary>
        [DataMember] public int NumberOfSamplesInBeamForPackage;

        /// <summary>
        /// Whether decimation has been applied
        /// </summary>
        [DataMember] public int DecimationType;
        /// <summary>
        /// Sample Data
        /// </summary>
        [DataMember] public SonarSampleData SampleData;
    }

    #endregion // Processing

    #region BITE

    /// <summary>
    /// Array of Float data type
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.BITE")] 
    public struct StatusArrayStruct
    {

        #region Public members
        /// <summary>
        /// Array of values.
        /// </summary>
        [DataMember]
        public float[] ParameterValues;


        /// <summary>
        /// Name of the parameter.
        /// </summary>
        [DataMember]
        public string ParameterName;


        /// <summary>
        /// The time of the last update for this parameter.
        /// </summary>
        [DataMember]
        public UInt64 UpdateTime;


        /// <summary>
        /// Maximum value of the parameter data.
        /// </summary>
        [DataMember]
        public Double MaximumValue;


        /// <summary>
        /// Minimum value of the parameter data.
        /// </summary>
        [DataMember]
        public Double MinimumValue;
        #endregion // Public members

    }


    /// <summary>
    /// Array of integer data type
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.BITE")] 
    public struct StatusIntArrayStruct
    {

        #region Public members
        /// <summary>
        /// Array of values.
        /// </summary>
        [DataMember]
        public Int32[] ParameterValues;


        /// <summary>
        /// Name of the parameter.
        /// </summary>
        [DataMember]
        public string ParameterName;


        /// <summary>
        /// The time of the last update for this parameter.
        /// </summary>
        [DataMember]
        public UInt64 UpdateTime;


        /// <summary>
        /// Maximum value of the parameter data.
        /// </summary>
        [DataMember]
        public Double MaximumValue;


        /// <summary>
        /// Minimum value of the parameter data.
        /// </summary>
        [DataMember]
        public Double MinimumValue;
        #endregion // Public members

    }

    #endregion // BITE

}  // End namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    #region Enumerations

    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_tvg_control_type_t
    /// 
    [ComVisibleAttribute(true)]
    [GuidAttribute("4A55F0C0-95CB-420E-A574-94B835B64FF0")]
    public enum TVGControlTypeEnum
    {
        /// <summary>
        /// Tracking
        /// </summary>
        Tracking = 1,
        /// <summary>
        /// Manual
        /// </summary>
        Manual = 2
    }


    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_tvg_type_t
    /// 
    [ComVisibleAttribute(true)]
    [GuidAttribute("BAF75030-414E-47CD-B31C-654FFC00DA6B")]
    public enum TVGTypeEnum
    {
        /// <summary>
        /// TVG20Log
        /// </summary>
        TVG20Log = 1,
        /// <summary>
        /// TVG40Log
        /// </summary>
        TVG40Log = 2
    }


    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_topside_op_mode_t
    /// 
    [ComVisibleAttribute(true)]
    [GuidAttribute("78944039-8EC1-42BF-AC5B-C4D3DB33EA17")]
    public enum TopsideOperationMode
    {
        /// <summary>
        /// Idle and beamformers off
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Normal operation
        /// </summary>
        Normal = 1,
        /// <summary>
        /// Replay from log files
        /// </summary>
        Replay = 2,
        /// <summary>
        /// Simulation as opposed to real world going into the system
        /// </summary>
        Simulation = 3,
        /// <summary>
        /// No operation control present (reported by the WCF services)
        /// </summary>
        UNDEFINED = -1
    }


    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_topside_ping_mode_t
    /// 
    [ComVisibleAttribute(true)]
    [GuidAttribute("61E414CC-73D2-4339-BEF7-0808EC6F3077")]
    public enum TopsidePingMode
    {
        /// <summary>
        /// We ping when we are asked to.
        /// </summary>
        SinglePing = 0,
        /// <summary>
        /// Continous pinging with some interval.
        /// </summary>
        Interval = 1,
        /// <summary>
        /// Continous pinging as fast as possible.
        /// </summary>
        Maximum = 2,
        /// <summary>
        /// No operation control present (reported by the WCF services)
        /// </summary>
        NORMAL = 3
    }


    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_topside_play_state_t
    /// 
    [ComVisibleAttribute(true)]
    [GuidAttribute("2B53919B-CC2D-4CF7-88C8-A4B73DC15174")]
    public enum TopsidePlayState
    {
        /// <summary>
        /// These values cross COM as integers and must stay equal to the native enumeration; do not
        /// renumber.
        /// </summary>
        Stopped = 0,
        Running = 1,
        /// <summary>
        /// No operation control present (reported by the WCF services)
        /// </summary>
        PAUSED = 2
    }


    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_topside_sync_mode_t
    /// 
    [ComVisibleAttribute(true)]
    [GuidAttribute("C6282014-6DB0-46B5-B6FA-F286D8F416FE")]
    public enum TopsideSyncMode
    {
        /// <summary>
        /// Values are fixed by the native enumeration; renumbering breaks COM callers.
        /// </summary>
        StandAlone = 0,
        Master = 1,
        Slave = 2,
        /// <summary>
        /// No operation control present (reported by the WCF services)
        /// </summary>
        NONE = 3
    }



    #endregion



    #region Structs

    #region Sensors

    /// 
    /// Representation of Imm_sensor_in_t
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("93D318A3-B5CC-4A5E-97E0-CA8A9E58FE84")]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")] 
    public struct SensorInfo
    {
        /// <summary>
        /// BStr marshaling allocates a COM string for each field. A null managed string marshals as
        /// a null BSTR, not an empty one.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        [DataMember]
        public string SensorName;
        [MarshalAs(UnmanagedType.BStr)]
        [DataMember]
        public string PortName;
        [MarshalAs(UnmanagedType.BStr)]
        [DataMember]
        public string Protocol;
        [MarshalAs(UnmanagedType.BStr)]
        [DataMember]
        public string TalkerId;
        /// <summary>
        /// This Int32 sits between BStr fields in a packed layout, so its position must stay as
        /// declared to match the native struct.
        /// </summary>
        [DataMember]
        public Int32 Timeout;
        [MarshalAs(UnmanagedType.BStr)]
        [DataMember]
        public string SensorType;
    }


    /// 
    /// Representation of Imm_sensor_list_t
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("4B5A8C61-AEDF-445B-B102-0FBDCC032560")]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")] 
    public struct SensorInfoList
    {
        /// <summary>
        /// Sensors always carries 24 slots when marshaled, so this count, not the array length,
        /// marks how many leading entries are filled. Keep it between 0 and 24.
        /// </summary>
        [DataMember]
        public Int32 ValidSensors;
        /// <summary>
        /// The marshaler always copies exactly 24 SensorInfo slots for this array, whatever the
        /// managed length. Changing SizeConst changes the struct's native size, so it must match
        /// the native list type.
        /// </summary>
        [DataMember][MarshalAs(UnmanagedType.ByValArray, SizeConst =24)]
        public SensorInfo[] Sensors;
    }


    /// 
    /// Representation of Imm_sensor_input_parameter_type_t
    /// 
    public enum SensorParameterType
    {
        /// <summary>
        /// The numbers identify which sensor parameter is being set and must match the native
        /// enumeration.
        /// </summary>
        SensorType = 0,
        SensorPort = 1,
        SensorCustomName = 2,
        SensorDatagram = 3,
        SensorTalker = 4,
        SensorOffset = 5
    }

    #endregion

    #region Sounder output management

    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_tvg_info_t
    /// 
	[ComVisibleAttribute(true)]
    [GuidAttribute("0B383F94-BC69-4844-9184-726F6F251B3A")]
    [DataContract]
    public struct TVGInfo
    {
        /// <summary>
        /// TVG settings are exposed both over COM and as a data contract, so renaming members
        /// affects both.
        /// </summary>
        [DataMember]
        public CommonInfo Common;
        [DataMember]
        public TVGTypeEnum Type;
    }


    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_tvg_section_info_t
    /// 
	[ComVisibleAttribute(true)]
    [GuidAttribute("802591C0-6F99-4E89-83A5-7A474C1E5C04")]
    [DataContract]
    public struct TVGSectionInfo
    {
        [DataMember]
        public double Length;
        [DataMember]
        public double Slope;
    }


    /// 
    /// Constants regarding ISounderOutputManagement
    /// 
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SounderOutputManagement")] 
    public static class SounderOutputConstants
    {
        /// <summary>
        /// Internal data type id for the snippet signal data.
        /// sync. w PresentationManagement.h
        /// </summary>
        public const string ProcessedData = "ProcessedData";


        /// <summary>
        /// Internal data type id for the depth output.
        /// </summary>
        public const string DepthOutput = "DepthOutput";


        /// <summary>
        /// Internal data type id for the relay output.
        /// </summary>
        public const string RelayOutput = "RelayOutput";


        /// <summary>
        /// Internal data type id for the markers output.
        /// </summary>
        public const string MarkersOutput = "MarkersOutput";


        /// <summary>
        /// Internal data type id for the Audit output dtm.
        /// </summary>
        public const string AuditOutput = "AuditOutput";


        /// <summary>
        /// Internal data type id describing data before actual range and depth calculation.
        /// </summary>
        public const string PreInformation = "PreInformation";
    }

    #endregion

    #region Ping management

    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_transceiver_info_t
    /// 
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PingManagement")] 
    public struct TransceiverPingInfo
    {
        [DataMember]
        public string TransceiverName;
        /// <summary>
        /// PingNames may be null after deserialization when the sender left it unset; check before
        /// iterating.
        /// </summary>
        [DataMember]
        public string[] PingNames;
    }

    #endregion

    #region Recording


    /// 
    /// Representation of HORIZON_SWATH_REPLAY_APPL::e_storage_files_t
    /// 
	[ComVisible(true)]
    [Guid("1C117336-FBE5-42AE-862F-FCA560DBE45A")]
    public enum ReasonToForceInactiveMode
    {
        /// <summary>
        /// These values are exchanged over COM and must match the native storage-file enumeration.
        /// </summary>
        NoReplayFiles = 0,
        ReplayFileDoesNotExist = 1
    }
    #endregion
    #region Replaying

    /// 
    /// Representation of HORIZON_SWATH_REPLAY_APPL::IDENTIFY_TYPE
    /// 
    [ComVisible(true)]
	[Guid("FFA1E669-B825-4F30-BF02-39420EB09E89")]
    public enum ReplayerPlayMode
    {
        /// <summary>
        /// The values match the native replay mode numbering and cross COM as integers.
        /// </summary>
        SingleStep = 0,
        NormalSpeed = 1,
        MaxSpeed = 2
    }
    

    /// 
    /// Representation of HORIZON_SWATH_REPLAY_APPL::Imm_replay_progress_info_t
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("5CC693C2-A529-44E3-890F-0F0284D49815")]
    public struct ReplayProgressInfo
    {
        /// <summary>
        /// Both fields are Int32, so a file larger than 2,147,483,647 bytes cannot be represented.
        /// The progress fraction is offset divided by size; for example, 512 of 2048 is 25%. Check
        /// for a size of zero before dividing.
        /// </summary>
        public Int32 CurrentReplayFileSize;
        public Int32 CurrentReplayFileOffset;
    }
    #endregion
    #region SignalProcessing

    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_RX_ENGINE::e_imm_rx_beam_type_t
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Guid("81C216B2-EC5B-452D-B5B4-40C084BC0058")]
    [ComVisible(true)]
    public struct RxBeamConfig
    {
        /// <summary>
        /// Beam ID (index)
        /// </summary>
        public Int32 Id;
        /// <summary>
        /// Beam name
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string BeamName;
        /// <summary>
        /// Beamwidth in the X dimension [radians]
        /// </summary>
        public float BeamWidthX;
        /// <summary>
        /// Beamwidth in the Y dimension [radians]
        /// </summary>
        public float BeamWidthY;
        /// <summary>
        /// Beam steering angle, X dimension [radians]
        /// </summary>
        public float SteeringX;
        /// <summary>
        /// Beam steering angle, Y dimension [radians]
        /// </summary>
        public float SteeringY;
        /// <summary>
        /// The beam type travels as a raw Int32 with no enum check, so any value passes through
        /// marshaling.
        /// </summary>
        public Int32 BeamType;
        /// <summary>
        /// This is a steering vector that the beams are created around.
        /// This is needed for normalizing.
        /// </summary>
        public DirectionHcs SteeringVectorHcs;
        /// <summary>
        /// Processing type.
        /// </summary>
        public BeamProcessingType ProcessingType;
        /// <summary>
        /// Performance metrics of the beam.
        /// </summary>
        public BeamPerformanceInfo PerformanceInfo;
        /// <summary>
        /// This is the last field of a packed sequential layout; adding members after it changes
        /// the native size.
        /// </summary>
        public Int32 RxDelay;
    }
    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_RX_ENGINE::e_imm_rx_configuration_mode_t
    /// 
    public enum RxConfigurationMode
    {
        /// <summary>
        /// The numbers mirror the native configuration mode; keep them unchanged.
        /// </summary>
        PingBased = 0,
        TransceiverBased = 1
    }

    #endregion
    #endregion

    #region Recording
    /// 
    /// Representation of HORIZON_SWATH_RECORDER_APPL::Imm_recorder_progress_info_t
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("020AE577-2EC3-42D3-AABA-9BDB343EB315")]
    public struct RecorderProgressInfo
    {
        /// <summary>
        /// The size is Int32, so it cannot describe a file above 2,147,483,647 bytes.
        /// </summary>
        public Int32 CurrentFileSize;
        [MarshalAs(UnmanagedType.BStr)]
        public string CurrentFileName;
    }


    /// 
    /// Representation of HORIZON_SWATH_RECORDER_APPL::Imm_recorder_settings_t
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("02A5EEC8-770C-40FC-A67B-A7E0F097753C")]
    public struct RecorderSettings
    {
        /// <summary>
        /// Field order and types define the sequential native layout, so reordering or retyping any
        /// member breaks the match with the native settings struct.
        /// </summary>
        public Int32 MaxFileSize;
        public Int32 MinFreeDiskSpace;
        /// <summary>
        /// Under default struct marshaling a bool becomes a 4-byte Win32 BOOL, not 1 byte, even
        /// with Pack = 1. Changing this to a 1-byte form would shift every later field in the
        /// native layout.
        /// </summary>
        public bool RecordingEnabled;
        public bool RecordingLocked;
        [MarshalAs(UnmanagedType.BStr)]
        public string FileLocation;
        [MarshalAs(UnmanagedType.BStr)]
        public string FileNamePrefix;
    }
    #endregion
    #region Transducer

    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_transducer_input_parameter_type_t
    /// 
    public enum TransducerParameterType
    {
        /// <summary>
        /// The numbers select the transducer parameter on the native side; keep them in step with
        /// the native enumeration.
        /// </summary>
        TransducerModel = 0,
        TransducerSerialNumber = 1,
        TransducerCustomName = 2,
        TransducerMounting = 3,
        TransducerOrientation = 4,
        TransducerOffset = 5
    }
    #endregion
}

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common
{
    #region Enumerations
    /// <summary>
    /// Map of Constants used in the enum CTrackPlotDefs::tag_TRACK_TYPE
    /// </summary>
    public enum CMSTrackType
    {
        /// <summary>
        /// The numbering here is 3 lower than the matching names in PositionObjectType, so a plain
        /// cast between the two enums gives the wrong type.
        /// </summary>
        CMSTrackUnknownPending = 0,
        CMSTrackUnknownUnknown = 1,
        CMSTrackUnknownFriend = 2,
        CMSTrackUnknownNeutral = 3,
        CMSTrackUnknownHostile = 4,
        CMSTrackUnknownAssumedFriend = 5,
        CMSTrackUnknownSuspect = 6,
        CMSTrackSeaSurfacePending = 7,
        CMSTrackSeaSurfaceUnknown = 8,
        CMSTrackSeaSurfaceFriend = 9,
        CMSTrackSeaSurfaceNeutral = 10,
        CMSTrackSeaSurfaceHostile = 11,
        CMSTrackSeaSurfaceAssumedFriend = 12,
        CMSTrackSeaSurfaceSuspect = 13,
        CMSTrackSubSurfacePending = 14,
        CMSTrackSubSurfaceUnknown = 15,
        CMSTrackSubSurfaceFriend = 16,
        CMSTrackSubSurfaceNeutral = 17,
        CMSTrackSubSurfaceHostile = 18,
        CMSTrackSubSurfaceAssumedFriend = 19,
        CMSTrackSubSurfaceSuspect = 20
    }
    /// <summary>
    /// Map of Constants used in the enum Imm_position_object_track_state_t
    /// </summary>
    public enum PositionObjectTrackState
    {
        /// <summary>
        /// The values mirror the native track state enumeration; Deleted and Missing are distinct
        /// codes.
        /// </summary>
        Valid = 0,
        Lost = 1,
        Deleted = 2,
        Missing = 3
    }
    /// <summary>
    /// Map of Constants used in the enum CTrackPlotDefs::tag_TRACK_TYPE
    /// </summary>
    public enum PositionObjectType
    {
        Marker = 0,
        MarkerExternal = 1,
        Track = 2,
        /// <summary>
        /// These names repeat CMSTrackType, but every value is 3 higher because Marker,
        /// MarkerExternal and Track come first. For example, CMSTrackSeaSurfaceHostile is 11 in
        /// CMSTrackType and 14 here. A plain cast between the two enums gives the wrong track type,
        /// so convert by name or add 3.
        /// </summary>
        CMSTrackUnknownPending = 3,
        CMSTrackUnknownUnknown = 4,
        CMSTrackUnknownFriend = 5,
        CMSTrackUnknownNeutral = 6,
        CMSTrackUnknownHostile = 7,
        CMSTrackUnknownAssumedFriend = 8,
        CMSTrackUnknownSuspect = 9,
        CMSTrackSeaSurfacePending = 10,
        CMSTrackSeaSurfaceUnknown = 11,
        CMSTrackSeaSurfaceFriend = 12,
        CMSTrackSeaSurfaceNeutral = 13,
        CMSTrackSeaSurfaceHostile = 14,
        CMSTrackSeaSurfaceAssumedFriend = 15,
        CMSTrackSeaSurfaceSuspect = 16,
        CMSTrackSubSurfacePending = 17,
        CMSTrackSubSurfaceUnknown = 18,
        CMSTrackSubSurfaceFriend = 19,
        CMSTrackSubSurfaceNeutral = 20,
        CMSTrackSubSurfaceHostile = 21,
        CMSTrackSubSurfaceAssumedFriend = 22,
        CMSTrackSubSurfaceSuspect = 23,
        CMSGeographicalArea = 24,
        CMSBorderLine = 25,
		LostTowBody = 26,
        ShipStation = 27
    }
    
    /// <summary>
    /// Map of constants in HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_external_export_t
    /// </summary>
    public enum ExternalExport
    {
        /// <summary>
        /// The values mirror the native export enumeration; keep them in step.
        /// </summary>
        CSI2 = 0,
        File = 1
    }

    #endregion

    #region struct
    /// <summary>
    /// HORIZON_SWATH_BUS::Geographical_Position
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PositionObjects")] 
    public struct GeographicalPosition
    {
        /// <summary>
        /// Latitude and longitude here are in radians by name. SurfacePosition carries no unit in
        /// its names, so do not copy between the two without converting.
        /// </summary>
        [DataMember] public double LatitudeRad;
        [DataMember] public double LongitudeRad;
        [DataMember] public double AbsoluteDepth;
    }

    /// <summary>
    /// HORIZON_SWATH_BUS::Surface_Position
    /// </summary>
    [DataContract]
    public struct SurfacePosition
    {
        /// <summary>
        /// The unit is not stated here, unlike GeographicalPosition, which uses radians. Keep the
        /// two apart unless a conversion is known.
        /// </summary>
        [DataMember] public double Latitude;
        [DataMember] public double Longitude;
    }
    /// <summary>
    /// HORIZON_SWATH_BUS::Position
    /// </summary>
    [DataContract]
    public struct Position
    {
        [DataMember]
        public SurfacePosition SurfacePosition;
        [DataMember]
        public Double Depth;
    }

    /// <summary>
    /// HORIZON_SWATH_BUS::DoubleWithRange
    /// </summary>
    [DataContract]
    public struct DoubleWithRange
    {
        /// <summary>
        /// Nothing enforces Minimum &lt;= Value &lt;= Maximum; clamp or check where the range
        /// matters.
        /// </summary>
        [DataMember]
        public double Value;
        [DataMember]
        public double Minimum;
        [DataMember]
        public double Maximum;
    }

    #endregion
}

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;


    /// <summary>
    /// Data type for measured data values. This includes a validity flag.
    /// </summary>
    [DataContract]
    public struct DoubleValueWithValidity
    {
        #region Public members
        /// <summary>
        /// Read Value only when IsValid is true. The default struct has IsValid false, so an unset
        /// member reads as invalid.
        /// </summary>
        [DataMember]
        public double Value;
        [DataMember]
        public bool IsValid;
        #endregion
    }
    /// <summary>
    /// Data type for specifying whether a measured value is overridden.
    /// This is typically used to overrule data received from a navigation system.
    /// </summary>
    [DataContract]
    public struct ManualSetting
    {
        #region Public members
        /// <summary>
        /// ManualValue overrides the measured value only while IsManual is true. The default is
        /// false, meaning measured data is used.
        /// </summary>
        [DataMember]
        public bool IsManual;
        [DataMember]
        public double ManualValue;
        #endregion
    }

    /// <summary>
    /// Data type for specifying whether a measured value is overridden.
    /// This is typically used to overrule data received from a navigation system.
    /// </summary>
    [DataContract]
    public struct ManualStringSetting
    {
        #region Public members
        /// <summary>
        /// ManualValue overrides the measured string only while IsManual is true, and it may be
        /// null when unset.
        /// </summary>
        [DataMember]
        public bool IsManual;
        [DataMember]
        public string ManualValue;
        #endregion
    }

    /// <summary>
    /// Position data.
    /// </summary>
    [DataContract]
    public struct PositionInfo
    {
        #region Public members
        /// <summary>
        /// The surface position.
        /// </summary>
        [DataMember]
        public Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common.SurfacePosition SurfacePosition;
        /// <summary>
        /// True if the surface position is valid.
        /// </summary>
        [DataMember]
        public bool IsValidSurfacePosition;
        /// <summary>
        /// Flag indicating whether the surface position is specified manually.
        /// </summary>
        [DataMember]
        public bool IsManualSurfacePosition;
        /// <summary>
        /// The value of the depth parameter and whether it is valid.
        /// </summary>
        [DataMember]
        public DoubleValueWithValidity DepthValue;
        /// <summary>
        /// Specifies whether the depth is specified manually.
        /// </summary>
        [DataMember]
        public ManualSetting ManualVesselDepthSetting;
        #endregion
    }


    /// <summary>
    /// Draft data from the navigation data structure.
    /// </summary>
    [DataContract]
    public struct DraftSensorDataWithTimeStamp
    {
        #region Public members
        /// <summary>
        /// The value of the draft parameter and whether it is valid.
        /// </summary>
        [DataMember]
        public DoubleValueWithValidity DraftValue;
        /// <summary>
        /// Specifies whether the draft is specified manually.
        /// </summary>
        [DataMember]
        public ManualSetting ManualDraftSetting;
        /// <summary>
        /// The time when this information was last updated. "Updated" meaning that the
        /// information contained any data.
        /// This field is only valid if data contained is not manual, and may keep any value
        /// if the source has stopped updating. This field is not updated if the information is
        /// not valid, and may have any value in this case as well.
        /// </summary>
        [DataMember]
        public Time Time;
        /// <summary>
        /// Specifies whether the last data has "timed out", i.e. is too old to use.
        /// </summary>
        [DataMember]
        public bool HasTimedOut;
        #endregion
    }


    /// <summary>
    /// The bottom depth data from the navigation data structure.
    /// </summary>
    [DataContract]
    public struct BottomDepthDataWithTimeStamp
    {
        #region Public members
        /// <summary>
        /// The value of the bottom depth parameter and whether it is valid.
        /// </summary>
        [DataMember]
        public DoubleValueWithValidity BottomDepthValue;
        /// <summary>
        /// Specifies whether the bottom depth is specified manually.
        /// </summary>
        [DataMember]
        public ManualSetting ManualBottomDepthSetting;
        /// <summary>
        /// The time when this information was last updated. "Updated" meaning that the
        /// information contained any data.
        /// This field is only valid if data contained is not manual, and may keep any value
        /// if the source has stopped updating. This field is not updated if the information is
        /// not valid, and may have any value in this case as well.
        /// </summary>
        [DataMember]
        public Time Time;
        /// <summary>
        /// Specifies whether the last data has "timed out", i.e. is too old to use.
        /// </summary>
        [DataMember]
        public bool HasTimedOut;
        #endregion
    }


    /// <summary>
    /// Navigation data from the navigation data structure.
    /// </summary>
    [DataContract]
    public struct NavigationData
    {
        #region Public members
        /// <summary>
        /// The position.
        /// </summary>
        [DataMember]
        public PositionInfo Position;
        /// <summary>
        /// The value of the course parameter and whether it is valid.
        /// </summary>
        [DataMember]
        public DoubleValueWithValidity CourseValue;
        /// <summary>
        /// Specifies whether the course is specified manually.
        /// </summary>
        [DataMember]
        public ManualSetting ManualCourseSetting;
        /// <summary>
        /// The value of the speed parameter and whether it is valid.
        /// </summary>
        [DataMember]
        public DoubleValueWithValidity SpeedValue;
        /// <summary>
        /// Specifies whether the speed is specified manually.
        /// </summary>
        [DataMember]
        public ManualSetting ManualSpeedSetting;
        /// <summary>
        /// The value of the heading parameter and whether it is valid.
        /// </summary>
        [DataMember]
        public DoubleValueWithValidity HeadingValue;
        /// <summary>
        /// Specifies whether the heading is specified manually.
        /// </summary>
        [DataMember]
        public ManualSetting ManualHeadingSetting;
        #endregion
    }


    /// <summary>
    /// Navigation data from the navigation data structure.
    /// </summary>
    [DataContract]
    public struct NavigationDataWithTimeStamp
    {
        #region Public members
        /// <summary>
        /// The navigation data with validity and manual flags.
        /// </summary>
        [DataMember]
        public NavigationData NavigationData;
        /// <summary>
        /// The time when this information was last updated. "Updated" meaning that the
        /// information contained any data.
        /// This field is only valid if data contained is not manual, and may keep any value
        /// if the source has stopped updating. This field is not updated if the information is
        /// not valid, and may have any value in this case as well.
        /// </summary>
        [DataMember]
        public Time Time;
        /// <summary>
        /// Specifies whether the last data has "timed out", i.e. is too old to use.
        /// </summary>
        [DataMember]
        public bool HasTimedOut;
        #endregion
    }


    /// <summary>
    /// Motion data from the navigation data structure.
    /// </summary>
    [DataContract]
    public struct MotionData
    {
        #region Public members
        /// <summary>
        /// Heave.
        /// </summary>
        [DataMember]
        public double Heave;
        /// <summary>
        /// Sway.
        /// </summary>
        [DataMember]
        public double Sway;
        /// <summary>
        /// Surge.
        /// </summary>
        [DataMember]
        public double Surge;
        /// <summary>
        /// Yaw.
        /// </summary>
        [DataMember]
        public double Yaw;
        /// <summary>
        /// Pitch.
        /// </summary>
        [DataMember]
        public double Pitch;
        /// <summary>
        /// Roll.
        /// </summary>
        [DataMember]
        public double Roll;
        #endregion
    }


    /// <summary>
    /// Motion data from the navigation data structure.
    /// </summary>
    [DataContract]
    public struct MotionDataWithTimeStamp
    {
        #region Public members
        /// <summary>
        /// The motion data.
        /// </summary>
        [DataMember]
        public MotionData MotionData;
        /// <summary>
        /// The time when this information was last updated. "Updated" meaning that the
        /// information contained any data.
        /// This field is only valid if data contained is not manual, and may keep any value
        /// if the source has stopped updating. This field is not updated if the information is
        /// not valid, and may have any value in this case as well.
        /// </summary>
        [DataMember]
        public Time Time;
        /// <summary>
        /// Specifies whether the last data has "timed out", i.e. is too old to use.
        /// </summary>
        [DataMember]
        public bool HasTimedOut;
        #endregion
    }
    /// <summary>
    /// Data type for time information.
    /// </summary>
    [DataContract]
    public struct Time
    {
        #region Public members
        /// <summary>
        /// The 64-bit value is the whole data contract for Time. Adding or renaming members changes
        /// the wire form for every struct that embeds Time.
        /// </summary>
        [DataMember]
        public UInt64 Filetime;
        #endregion
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment
{
    using Common;

    /// <summary>
    /// A representation of the data in a sound velocity profile.
    /// </summary>
    [DataContract]
    public struct SoundVelocityProfile
    {
        #region Public members
        /// <summary>
        /// The name of the profile.
        /// </summary>
        [DataMember] public string ProfileName;
        /// <summary>
        /// Launch date.
        /// </summary>
        [DataMember]
        public string LaunchDate;
        /// <summary>
        /// Launch time.
        /// </summary>
        [DataMember]
        public string LaunchTime;
        /// <summary>
        /// Latitude of the launch point.
        /// </summary>
        [DataMember]
        public string Latitude;
        /// <summary>
        /// Longitude of the launch point.
        /// </summary>
        [DataMember]
        public string Longitude;
        /// <summary>
        /// Comment.
        /// </summary>
        [DataMember]
        public string Memo;
        /// <summary>
        /// Data array index width, i.e. the size of the data arrays in this struct.
        /// </summary>
        [DataMember]
        public double Width;
        /// <summary>
        /// The depth data array.
        /// </summary>
        [DataMember]
        public double[] Depth;
        /// <summary>
        /// The temperature data array.
        /// </summary>
        [DataMember]
        public double[] Temperature;
        /// <summary>
        /// The conductivity data array.
        /// </summary>
        [DataMember]
        public double[] Conductivity;
        /// <summary>
        /// The salinity data array.
        /// </summary>
        [DataMember]
        public double[] Salinity;
        /// <summary>
        /// The sound velocity data array.
        /// </summary>
        [DataMember]
        public double[] SoundVelocity;
        /// <summary>
        /// The density data array.
        /// </summary>
        [DataMember]
        public double[] Density;
        /// <summary>
        /// The measured mean speed of sound in the water column.
        /// </summary>
        [DataMember]
        public double MeanSoundSpeed;
        /// <summary>
        /// The measured mean temperature in the water column.
        /// </summary>
        [DataMember]
        public double MeanTemperature;
        /// <summary>
        /// A surface value for temperature, used if no measurements are available.
        /// </summary>
        [DataMember]
        public double TemperatureIfNotMeasured;
        /// <summary>
        /// A surface value for salinity, used if no measurements are available.
        /// </summary>
        [DataMember]
        public double SalinityIfNotMeasured;
        #endregion
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration
{
    #region Enumerations

    /// <summary>
    /// Enumeration type for specifying the rotateable equipment.
    /// </summary>
    public enum RotateableEquipmentType
    {
        ///<summary>MRU</summary>
        MRU,
        ///<summary>Transceiver</summary>
        Transceiver,
        ///<summary>Transducer</summary>
        Transducer
    }


    /// <summary>
    /// Enumeration type for specifying what type of cumulative
    /// offset data an application wants from the installation data.
    /// </summary>
    public enum OffsetEquipmentType
    {
        ///<summary>GPS</summary>
        GPS,
        ///<summary>Draft</summary>
        Draft,
        ///<summary>Radar</summary>
        Radar,
        ///<summary>Sonar origo (3x3 matrix offset)</summary>
        SonarOrigo
    }


    /// <summary>
    /// Enumeration type for specifying which type of physical ship data and offsets an
    /// application requires.
    /// </summary>
    public enum PhysicalConfigurationType
    {
        ///<summary>All</summary>
        All,
        ///<summary>Ship data</summary>
        ShipData,
        ///<summary>Offset and rotation data.</summary>
        OffsetAndRotationData,
        ///<summary>Offset data.</summary>
        OffsetData,
        ///<summary>Default transducer installation data.</summary>
        DefaultTransducerInstallationData
    }

    #endregion
}

namespace Lornevia.TopsideApiDataTypes.OnOff
{
    #region Enumerations


    /// <summary>
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_group_index_t
    /// </summary>
    public enum LampGroup
    {
        /// <summary>
        /// No explicit values are given, so the members are numbered 0 to 4 in declaration order.
        /// Inserting or reordering a member shifts the number of every later group.
        /// </summary>
        WakeUpOnLan,
        PcOn,
        BeamformerServiceOn,
        PowerOn,
        BeamformerOn,
        // The names of 008's lamp groups (TruLampGroup) and state rules (TruOnOffStateViewModel).
        Beamformer = WakeUpOnLan,
        BeamformerRunning = PcOn,
        BeamformerServiceConnected = BeamformerServiceOn,
        TruRackOn = PowerOn,
        TruRunning = BeamformerOn,
        RcuCir = PcOn,
        TransmitReceiveChannel = BeamformerServiceOn,
        ReceivingUnit = PowerOn,
        Tramsmit = BeamformerOn
    }

    #endregion


    #region Structs
    /// <summary>
    /// This holds one lamp's tooltip pair, chosen by the lamp's off or on state.
    /// </summary>
    [DataContract]
    public struct LampToolTipValues
    {
        [DataMember]
        public string OffText;
        [DataMember]
        public string OnText;
    }

    /// <summary>
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::Imm_lamp_group_info_t
    /// </summary>
    [DataContract]
    public struct LampGroupInfo
    {
        [DataMember]
        public LampGroup GroupName;
        [DataMember]
        public int NumberOfLamps;
        /// <summary>
        /// Nothing ties this array's length to NumberOfLamps. Consumers should bound indexing by
        /// the array, which may also be null after deserialization.
        /// </summary>
        [DataMember]
        public LampToolTipValues[] LampToolTips;
    }


    #endregion

    #region Transceiver

    /// <summary>
    /// Representation of Imm_system_ready_state_t
    /// </summary>
    public enum SystemReadyState
    {
        /// <summary>
        /// The TRU system is ready/complete - all TRUs are BeamformerContact.
        /// </summary>
        Ready = 0,
        /// <summary>
        /// The TRU system is NOT ready/complete - One or more TRUs are in the 'NotReady' state.
        /// </summary>
        NotReady = 1,
        /// <summary>
        /// The operator program is up: its main window shows and the operator can work.
        /// </summary>
        Active = 2
    }

    /// 
    /// Representation of HORIZON_SWATH_SOUNDER_TX_ENGINE::e_imm_beamformer_online_t
    /// 
    public enum TruState
    {
        /// <summary>
        /// The numbers follow the native beamformer-online enumeration. SystemReadyState documents
        /// readiness in terms of the BeamFormerContact state, so keep that member's meaning intact.
        /// </summary>
        Off = 0,
        NotReady = 1,
        BeamFormerContact = 2,
        Ready = 3,
        ContactWithBeamformer = BeamFormerContact
    }

    /// 
    /// Representation of Imm_transceiver_name_t
    /// 
    public enum TransceiverUnitName
    {
        Beamformer1 = 0,
        Beamformer2 = 1
    }


    /// 
    /// Representation of Imm_transceiver_id_t
    /// 
    [DataContract]
    public struct TransceiverUnitId
    {
        /// <summary>
        /// Three integers together identify a transceiver unit, and all three take part in equality
        /// under the default struct comparison.
        /// </summary>
        [DataMember]
        public Int32 MajorId;
        [DataMember]
        public Int32 MinorId;
        [DataMember]
        public Int32 SubId;
    }


    /// 
    /// Representation of Imm_transceiver_info_t
    /// 
    [DataContract]
    public struct TransceiverUnitInfo
    {
        [DataMember]
        public string Name;
        /// <summary>
        /// The address is carried as text and is not parsed or checked here.
        /// </summary>
        [DataMember]
        public string IpAddress;
    }



    #endregion
}

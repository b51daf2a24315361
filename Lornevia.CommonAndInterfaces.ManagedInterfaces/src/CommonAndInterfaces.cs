/*
 * Declares shared value types, enums and delegates that carry sonar samples, ping and transceiver
 * settings, licence data, status and display options between modules. Most structs use Sequential
 * layout with Pack = 1 and fixed-length ByValArray fields, so each record's byte image is set
 * entirely by field order, field types and each SizeConst. Several array lengths come from
 * SvFrequencyResponseConstants, so changing those constants resizes the records that use them.
 * Enums either count up implicitly from zero or pin explicit values, and some declare aliases that
 * share a value. The delegates near the end hand these types to event subscribers.
 */
using System;
using System.ComponentModel.Composition;
using System.Data;
using System.Runtime.InteropServices;

using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Starting is pinned to 0 and the rest count up to Stopped = 3, so a default-initialised field
    /// reads as Starting.
    /// </summary>
    public enum ServiceApplicationState
    {
        Starting = 0,
        Running,
        Stopping,
        Stopped
    }

    /// <summary>
    /// Failures are negative and successes positive, so result &gt; 0 separates Ok and AlreadyDone
    /// from the three error codes; 0 names no member, yet it is what default(ServiceCommandResult)
    /// holds.
    /// </summary>
    public enum ServiceCommandResult
    {
        WrongCommand = -1,
        Exception = -2,
        Failed = -3,
        Ok = 1,
        AlreadyDone = 2
    }


    /// <summary>
    /// Packs to 28 bytes, three 8-byte doubles plus a 4-byte Int32 with no padding, which sets the
    /// element stride inside StructBottomProfile.ProfilePoints.
    /// </summary>
    [ComVisible(true), Guid("25F748C6-8F85-41CF-B9F2-D907B4E8FCBC"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructBottomPoint
    {
        public double RelDistanceX;
        public double RelDistanceY;
        public double RelDistanceZ;
        public Int32 Quality;
    }

    [ComVisible(true), Guid("06342FF5-FC98-4754-BE7F-90282DC6F3A7"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructBottomProfile
    {
        public UInt64 Time;
        public UInt32 PingNumber;
        /// <summary>
        /// ByValArray embeds exactly SizeConst elements inline, and an array shorter than the
        /// declared length cannot be marshaled, so callers allocate all 8 entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public char[] FanID;
        public UInt32 ValidPoints;
        /// <summary>
        /// All 45 points, 45 × 28 = 1260 bytes, are marshaled whatever ValidPoints holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45)] public StructBottomPoint[] ProfilePoints;
    }

    [Guid("CB91591D-B4C0-41CC-A1F0-DB291B63C6DE"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructEchogram
    {
        public UInt64 Time;
        public double Range;
        public double RangeStart;
        /// <summary>
        /// 2000 shorts take 4000 bytes, so the packed record is 8 + 8 + 8 + 4000 = 4024 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2000)] public short[] EchogramElement;
    }

    [ComVisible(true), Guid("4017188B-5F6A-4D21-AF4B-846FA74FE1E2"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructTvgData
    {
        public UInt64 Time;
        public UInt32 Counter;
        public UInt32 StartIndex;
        /// <summary>
        /// 5000 shorts take 10000 bytes after the 16-byte header, giving a packed size of 10016
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5000)] public short[] SampleDataElement;
    };

    [ComVisible(true), Guid("2A97E91F-D569-4982-8178-156C91EB8DED"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructTvgPowerAngle
    {
        public UInt64 Time;
        public Int32 PingNumber;
        public UInt32 Counter;
        public UInt32 StartIndex;
        public Int32 AmplitudeValues;
        public Int32 AngleValues;
        public Int32 TotalValues;
        /// <summary>
        /// Only 128 shorts, 256 bytes, are reserved; the header before them is 8 + 6 × 4 = 32
        /// bytes, so the record is 288 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst =128)] public short[] SampleDataElement;
    };

    [ComVisible(true), Guid("2354C72E-5B50-4248-879C-A68C49FF44F3"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructAlarmObjectUpdate
    {
        public double LongitudeRad;
        public double LatitudeRad;
        public double Depth;
    }

    [ComVisible(true), Guid("36BBB520-1742-46D0-A061-5E8974EE848B"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructAlarmObjectsUpdate
    {
        /// <summary>
        /// The count is a 64-bit field, but the embedded array always holds 100 entries of 24
        /// bytes, so at most 100 objects fit and the record is 8 + 2400 = 2408 bytes.
        /// </summary>
        public UInt64 NumberOfAlarmObjects;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)] public StructAlarmObjectUpdate[] AlarmObjects;
    }

    /// <summary>
    /// These are compile-time constants, which lets them feed MarshalAs SizeConst.
    /// SvFrequencyResponseSize sizes StructSvFrequencyResponse.SvFrequencies and MaxNoOfResponses
    /// sizes StructSvFrequencyResponses.Responses, so changing either resizes those marshaled
    /// records.
    /// </summary>
    public struct SvFrequencyResponseConstants
    {
        //<! total size of the response
        public const int SvFrequencyResponseSize        = 100;

        //<! max allowed frequency response sets
        public const int MaxNoOfResponses               = 100;

        //<! decimation factor
        public const int HorizontalDecimation           = 20;

        public const int MaxHorizontalSets              = 100;
    }

    public enum SourceOfSoundVelocityAtTransducerFace
    {
        Profile,
        Calculated,
        Probe,
        Manual
    }

    /// <summary>
    /// UseInstallation takes value 0 and is therefore the value of an unset field; the four
    /// mounting directions follow as 1 to 4.
    /// </summary>
    public enum TdInstallationdirection
    {
        UseInstallation,                    // Use Installation Configuration
        Down,                               // Transducer mounted vertical
        Forward,                            // Transducer mounted forward 
        Port,                               // Transducer mounted at port side
        Starboard,                          // Transducer mounted at starboard side
    }

    public enum StartTruForm
    {
        Open,
        StartUp,
        ShutDown,
    }

    /// <summary>
    /// Packs to 12 bytes, because the double follows the Int32 with no alignment gap.
    /// </summary>
    [ComVisible(true), Guid("8AC68F15-E102-46A7-8CAD-08CBE356E066"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SMiscPingInfo
    {
        public Int32 ElementSamplesRequested;
        public double ElementSampleFrequency;
    }



    /// <summary>
    /// Every field is a fixed-size number, so the record is blittable at 8 + 4 + 13 × 8 = 116
    /// bytes.
    /// </summary>
    [ComVisible(true), Guid("30E632C6-87B8-40AD-81A7-E9BF2184C884"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SPingInfo
    {
        public UInt64 PingTime;
        public Int32 PingNumber;
        public double Latitude;
        public double Longitude;
        public double Speed;
        public double Heading;
        public double Heave;
        public double Roll;
        public double Pitch;
        public double VesselDepth;
        public double TransducerOffsetX;
        public double TransducerOffsetY;
        public double TransducerOffsetZ;
        public double RelativeTransducerHeading;
        public double SoundVelocity;
    }

    /// <summary>
    /// Two Int32 fields, four doubles and a closing int pack into 4 + 4 + 32 + 4 = 44 bytes per
    /// channel.
    /// </summary>
    [ComVisible(true), Guid("1A7EF626-A231-4670-ADDC-45F8C928D1F4"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructSilenceCh
    {
        public Int32            iPower;
        public Int32            iFrek;
        public double           FrequencykHz;
        public double           PowerWatt;
        public double           StartFrequencykHz;
        public double           StopFrequencykHz;
        public int              ChannelNr;
    }

    /// <summary>
    /// Not blittable: the BStr strings need conversion, and each bool marshals by default as a
    /// 4-byte Win32 BOOL rather than one byte.
    /// </summary>
    [ComVisible(true), Guid("6A22A53F-EF06-4651-8114-7B36CB8A34F6"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructSilence 
    {
        public int            iLicenseSerial;
        public int            iSoftware;
        public int            iSystemId;
        public bool             bSoftWare01;
        public bool             bSoftWare02;
        public bool             bSoftWare03;
        public bool             bSoftWare04;
        public bool             bSoftWare05;
        public bool             bSoftWare06;
        public bool             bSoftWare07;
        public bool             bSoftWare08;
        public bool             bSoftWare09;
        public int            iValidPeriode;
        /// <summary>
        /// Each string marshals as a separately allocated BSTR, so the native record holds a
        /// pointer, not inline characters.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]  public string           LicenseString;
        [MarshalAs(UnmanagedType.BStr)]  public string           LicenseIString;
        [MarshalAs(UnmanagedType.BStr)]  public string           LicenseXString;
        public bool             bTimeLimit;
        public int            iNMonthTimeLimit;
        public int            iMarketSegment;
        public int            iBeamType;
        public bool             Selected;
        /// <summary>
        /// Exactly four channel entries are embedded inline, 4 × 44 = 176 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public StructSilenceCh[]     Ch;       //Silence Channels
    }

    [ComVisible(true), Guid("143DAD8F-CFEF-4D11-BB6D-5272683C2BB3"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TransducerInformation
    {
        public int ElementCountX;
        public int ElementCountY;
        public float ElementSpacingX;
        public float ElementSpacingY;
        public float ElementSampleFrequency;
    }

    /// <summary>
    /// Online is 0, so a default-initialised status reads as Online.
    /// </summary>
    public enum WcfServiceStatus
    {
        Online = 0,
        Offline,
        Connection_Lost
    };

    [ComVisible(true), Guid("F141C12A-208C-4F07-B37A-5E83E09B20C1"),
     StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct TxPingPerformanceInfo
    {
        public float TxPower;
        public float SourceLevel;
    }

    [ComVisible(true), Guid("37196399-1156-4108-B0C4-FEF16A8F4545"),
     StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct TxPingConfig
    {
        public Int32 Id;

        /// <summary>
        /// PingName crosses interop as a BSTR pointer, so the struct is not blittable.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string PingName;
        public float Frequency;
        public float PulseDuration;
        public Int32 PulseForm;
        public float PulseSweep;
        public float PulseSlope;
        public Int32 FocusX;
        public Int32 FocusY;
        public float BeamWidthX;
        public float BeamWidthY;
        public float SteeringX;
        public float SteeringY;
        public float BeamDelay;
        public float TxAmplitude;
        public float TxVoltage;
        public double ActualBeamBandWidthRx;
        public Int32 Decimation;
        public double Range;
        public VectorI SteeringVectorHcs;
        public VectorI RotationAxisVector;
        /// <summary>
        /// The weight arrays carry no SizeConst, so their lengths come from whatever arrays are
        /// assigned, not from this type.
        /// </summary>
        public float[] TxPingWeightX;
        public float[] TxPingWeightY;
        public TxPingPerformanceInfo PerformanceInfo;


    }

    /// <summary>
    /// New is pinned to 0 and the rest follow as 1 to 3; StructTargetUpdate.State stores it as its
    /// 4-byte underlying int.
    /// </summary>
    [ComVisible(true), Guid("CB1D6729-63AE-4E38-916F-98E113E23564")]
    public enum TrackState
    {
        New = 0,
        Active,
        Deleted,
        Missing,
    }

    /// <summary>
    /// Packs to 8 + 4 + 4 + 6 × 8 + 4 = 68 bytes.
    /// </summary>
    [ComVisible(true), Guid("FD7A37BB-399B-416A-96D9-35DE213D3584"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructTargetUpdate
    {
        public UInt64 UpdateTime;
        public UInt32 TrackID;
        public Int32 PingNumber;
        public double LongitudeDeg;
        public double LatitudeDeg;
        public double Depth;
        public double Speed;
        public double CourseDeg;
        public double SinkRate;
        public TrackState State;
    }

    [ComVisible(true), Guid("DD5AE11A-2412-4544-A46B-9C767F16DBBE"),
     StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct TxConfiguration
    {
        /// <summary>
        /// NoOfPings is stored apart from TxPings.Length, and nothing in this type ties the two
        /// together.
        /// </summary>
        public Int32 NoOfPings;
        public TxPingConfig[] TxPings;
    }

    [ComVisible(true), Guid("DC07807C-4070-4C7E-A61A-DD96985F6F88"),
     StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct TransceiverConfig
    {
        public Int32 Id;
        [MarshalAs(UnmanagedType.BStr)]
        public string TransceiverName;
        public Int32 SplitBeamPercentage;
        public TxConfiguration TxConfig;
        public RxConfiguration RxConfig;
        /// <summary>
        /// Held as a plain Int32 rather than the TransmissionMode enum, so values cross by explicit
        /// cast, with Active as 0 and Passive as 1.
        /// </summary>
        public Int32 TransmissionMode;
    }

    public enum TraceViewType
    {
        Normal,
        UpperEchogramScope,
        LowerEchogramScope,
    }

    /// <summary>
    /// Each category owns one bit from 0x01 to 0x40, so masks combine with | and are tested with
    /// &amp;; for example Error | Warning is 0x12, and (0x12 &amp; Error) != 0 is true.
    /// </summary>
    [Flags]
    public enum StatusMessageType
    {
        None = 0x00,
        Debug = 0x01,
        Error = 0x02,
        SystemAlarm = 0x04,
        OperationalAlarm = 0x08,
        Warning = 0x10,
        Information = 0x20,
        Maintenance = 0x40,
        /// <summary>
        /// All is the OR of the seven category bits.
        /// </summary>
        All = 0x7F,
        /// <summary>
        /// All with the Debug bit cleared: 0x7F &amp; ~0x01 = 0x7E.
        /// </summary>
        ExcludedDebug = 0x7E,
        /// <summary>
        /// Alias sharing Information's value 0x20, so the two cannot both be case labels in one
        /// switch, and ToString may print either name.
        /// </summary>
        Info = Information,
    }

    [ComVisible(true), Guid("4F52831D-464B-439A-8A20-EAA846DBB946"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Size1
    {
        public double Len;
        public double Wid;
        public double Hei;
    }

    [ComVisible(true), Guid("3819C465-39A8-4555-ABFE-823640BF06C7"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructSvFrequencyResponses
    {
        /// <summary>
        /// The 18-byte header comes first, then 100 responses of 408 bytes each, for 18 + 40800 =
        /// 40818 bytes.
        /// </summary>
        public StructSvFrequencyHeader SvFrequencyHeader;
        /// <summary>
        /// The managed array must hold the full count when marshaled, because ByValArray always
        /// copies SizeConst elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SvFrequencyResponseConstants.MaxNoOfResponses)]
        public StructSvFrequencyResponse[] Responses;
    }

    /// <summary>
    /// Six doubles give a packed 48-byte trace, which is the stride of
    /// StructTSData.EchoTraceElement.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct StructEchoTrace
    {
        public double Depth;
        public double TSComp;
        public double TSUncomp;
        public double AlongshipAngle;
        public double AthwartshipAngle; 
        public double sa;
    }

    /// <summary>
    /// Two floats and three 1000-element arrays follow the six doubles: 48 + 8 + 3 × 4000 = 12056
    /// bytes per trace.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructEchoTraceWBT
    {
        public double Depth;
        public double TSComp;
        public double TSUncomp;
        public double AlongshipAngle;
        public double AthwartshipAngle;
        public double sa;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] frequencyLimits;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public float[] uncompensatedFrequencyResponse;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public float[] compensatedFrequencyResponse;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public Int32[] withinMaxBeamCompensation;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructIntegrationData
    {
        public UInt64 Time;
        public double Sa;
        public double Distance;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructIntegrationDataWBT
    {
        public UInt64 Time;
        public double Sa;
        public double Distance;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public float[] frequencyLimits; // wide to upper and lower narrow band
        /// <summary>
        /// 1000 floats after 24 bytes of header fields and 8 bytes of limits make the record 4032
        /// bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public float[] SVFrequencies;
    }


    [ComVisible(true), Guid("EDC36F51-079B-4545-BE31-DC75FEE149E4"),
     StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct StructSvFrequencyResponse
    {
        public float UpperLimit;
        public float LowerLimit;
        /// <summary>
        /// Two float limits plus SvFrequencyResponseSize floats give 8 + 100 × 4 = 408 bytes per
        /// response.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst= SvFrequencyResponseConstants.SvFrequencyResponseSize)]
        public float[] SvFrequencies;
    };

    /// <summary>
    /// Packs to 8 + 2 + 4 + 4 = 18 bytes; without Pack = 1, two padding bytes would follow the
    /// UInt16.
    /// </summary>
    [ComVisible(true), Guid("19B1181E-293A-43AA-A013-4CE2CB781289"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructSvFrequencyHeader
    {
        public UInt64 Time;
        public UInt16 ValidResponses;
        public float UpperFrequency;
        public float LowerFrequency;
    }

    /// <summary>
    /// The first four names run from 0 to 3, and every later member reuses one of those values.
    /// </summary>
    public enum SvfResposeStatus
    {
        TurnedOff = 0,
        NotAvailableYet = 1,
        CalculationError = 2,
        ResposeOk = 3,
        // The names 041's Svf history uses: disabled, no response yet (or none in the last data)
        // and responses present.
        StandardDisabled = TurnedOff,
        Waiting = NotAvailableYet,
        /// <summary>
        /// NoData and Waiting both equal NotAvailableYet, so only one of the three can be a case
        /// label in a switch, and ToString on 1 may return any of them.
        /// </summary>
        NoData = NotAvailableYet,
        WithData = ResposeOk,
        Ok = ResposeOk,
    }

    public struct StructTargetDetectionSettings
    {
        public double MinTsValue;
        public double MinEchoLength;
        public double MaxEchoLength;
        public double MaxGainCompensation;
        public double MaxPhaseDeviation;
        public double MaxSweepPhaseDeviation;
        public double MinSpacing;
        public double RangeBeforeTarget;
        public double RangeAfterTarget;
    };

    /// <summary>
    /// LayerType is a string, so a default instance holds null there while the numeric fields are
    /// zero.
    /// </summary>
    public struct StructIntegrationLayer
    {
        public double StartRange;
        public double Range;
        public String LayerType;
        public bool TargetsIntegration;
        public bool SvfEnabled; 
        public bool NoiseSpectrumEnabled;
        public double BottomMargin;
        public double SvThreshold;
        public double SvBinOverlap;
    };

    public struct StructHistogramSettings
    {
        public double TsUpperLimit;
        public double TsLowerLimit;
        public double Resolution;
        public double MaxPercentage;
        public int HistogramMode;
    };

    /// <summary>
    /// Values start at 1, so default(UdpListenerThreadMode) is 0 and names neither mode.
    /// </summary>
    public enum UdpListenerThreadMode
    {
        PacketMode = 1,
        CapacityMode = 2
    };

    /// <summary>
    /// XYZ, Vector1 and Size1 share the same 24-byte layout of three doubles but are distinct
    /// types, so converting between them means copying fields.
    /// </summary>
    [ComVisible(true), Guid("BE6666B9-ADFB-4505-AAAA-D15C3F08F487"),
     StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct XYZ
    {
        public double X;
        public double Y;
        public double Z;
    };

    [ComVisible(true), Guid("5869F695-81D7-4D5A-8DD9-58F9DE74DEFE"),
     StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Vector1
    {
        public double X;
        public double Y;
        public double Z;
    };

    /* These are event handler types */

    public delegate void StateChangeEventHandler(object sender, EventArgs args);

    public delegate void ValueChangeEventHandler(object sender, ValueChangeEventArgs args);

    public delegate void SubscriptionDataChanged(object sender, EventSubscriptionArgs eventArgs);

    public delegate void WinchSpeedStatusChangedHandler(WinchSpeedStatusEventArgs winchSpeedStatus);

    /// <summary>
    /// The generic parameter lets one delegate type carry any value type, passed with a ulong time.
    /// </summary>
    public delegate void ValueChangedHandler<T>(T parameterValue, ulong time);

    public delegate void SubControlResizedEventHandler(object sender, EventArgs e);

    public delegate void TruErrorEventHandler(object sender, TruErrorEventArgs e);

    public delegate void TruMonitorStatusEventHandler(object sender, TruMonitorStatusEventArgs e);

    public delegate void TruStatusEventHandler(object sender, ITruMessageEventArgs e);

    public delegate void TruDebugEventHandler(object sender, TruDebugEventArgs e);

    public delegate void TruMessageBoxEventHandler(object sender, TruMessageBoxEventArgs e);

    /// <summary>
    /// StatusInfo is a struct, so each handler receives its own copy, and its changes do not reach
    /// the raiser or other handlers.
    /// </summary>
    public delegate void StatusEventHandler(StatusInfo info);

    public delegate void SetTopmost(IPaneViewBase pane);

    public struct StatusInfo
    {
        public DateTime Time;
        public String NtrStatus;
        public int BeamFormerStatus;
        public bool RequestTrcShutdown;
        public bool RequestTrxShutdown;
        public bool RequestHighVoltagePowerSupplyShutdown;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructTSData
    {
        public UInt64 Time;
        public UInt16 NoOfEchoTraces;
        /// <summary>
        /// Exactly 100 traces of 48 bytes are embedded, so the record is 8 + 2 + 4800 = 4810 bytes
        /// whatever NoOfEchoTraces holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public StructEchoTrace[] EchoTraceElement;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructTSDataWBT
    {
        public UInt64 Time;
        public UInt16 NoOfEchoTraces;
        /// <summary>
        /// 100 traces of 12056 bytes make the record 8 + 2 + 1205600 = 1205610 bytes, all copied on
        /// each marshal.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public StructEchoTraceWBT[] EchoTraceElement;
    }

    public struct StructDepth
    {
        public double Latitude;
        public double Longitude;
        public double Depth;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct StructNoiseSpectrumData
    {
        public UInt64 Time;
        /// <summary>
        /// 1000 floats after the 8-byte time give 4008 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
        public float[] NoiseLevel;
    }

    /// <summary>
    /// There is no StructLayout and no SizeConst on the arrays, so coefficient counts and array
    /// lengths are separate values set by whoever fills the struct.
    /// </summary>
    [ComVisible(true), Guid("EED807AE-1576-409D-AEA1-D8A68AABEB1C")]
    public struct WBTMultirateFilter
    {
        public short decimationFactorStage1;
        public int numCoefficientsStage1;
        public float[] stage1FilterFloat;
        public double[] stage1FilterDouble;
        public ushort[] stage1FilterUshort;
        public short decimationFactorStage2;
        public int numCoefficientsStage2;
        public float[] stage2FilterFloat;
        public double[] stage2FilterDouble;
        public float[] F0;
    }

    public enum eConnectionType
    {
        ODBC = 0,
        OLEDB = 1
    };

    public enum eDatabaseType
    {
        MSACCESS = 0,
        MSSQL = 1,
        MYSQL = 2,
        OTHER = 3
    };

    /// <summary>
    /// State and Error are pinned at 100 and 200, and ErrorList takes the next value, 201.
    /// </summary>
    public enum TruMessageType
    {
        State = 100,
        Error = 200,
        ErrorList
    }

    public enum TransmissionMode
    {
        Active,
        Passive
    }

    /// <summary>
    /// Each member is a distinct power of two from 1 to 262144, so items combine with |; for
    /// example Range | Time | Position is 69. Without [Flags], ToString on such a combination
    /// prints the number, not the names.
    /// </summary>
    public enum TooltipFlags
    {
        Range = 1,
        BottomRange = 2,
        Time = 4,
        PingNumber = 8,
        DistanceAbs = 16,
        NASC = 32,
        Position = 64,
        BeamDiameter = 128,
        DistanceRel = 256,
        PulseLength = 512,
        Gain = 1024,
        Noise = 2048,
        StartFrequency = 4096,
        EndFrequency = 8192,
        Power = 16384,
        Forward = 32768, 
        Athwart = 65536,
        SlantRange = 131072,
        BottomDepth = 262144
    }

    public enum ViewMotionTypes
    {
        RelativeMotion,
        TrueMotion,
        ChartOnly
    }
}

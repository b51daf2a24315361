using System;

namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Default values for target and bottom detection. These are get-only properties, not const, so
    /// they cannot be used in attributes or switch case labels.
    /// </summary>
    public static class EKDefaults
    {
        /// <summary>
        /// Minimum length of the input pulse [ms]
        /// </summary>
        public static double MinEchoLengthDefault { get { return 0.8; } }
        /// <summary>
        /// Maximum length of the input pulse [ms]
        /// </summary>
        public static double MaxEchoLengthDefault { get { return 1.8; } }
        /// <summary>
        /// Maximum gain compensation of a TS-Detection noisepulse [dB]
        /// </summary>
        public static double MaxGainCompDefault { get { return 3.0; } }
        /// <summary>
        /// Maximum phasedeviation of a TS-Detection noise pulse [electrical degrees]
        /// </summary>
        public static double MaxPhaseDevDefault { get { return 20.0; } }
        /// <summary>
        /// Minimum target strength to be detected [dB]
        /// </summary>
        public static double MinTSValueDefault { get { return -50.0; } }
        /// <summary>
        /// Minimum range between the individual targets [m]
        /// </summary>
        public static double MinSpacingDefault { get { return 0.0; } }
        /// <summary>
        /// Required range before each target echo [m]
        /// </summary>
        public static double RangeBeforeTargetDefault { get { return 0.15; } }
        /// <summary>
        /// Required range after each target echo [m]
        /// </summary>
        public static double RangeAfterTargetDefault { get { return 0.15; } }
        /// <summary>
        /// Overlap of Sv data bins [%]
        /// </summary>
        public static double SvBinOverlapDefault { get { return 50; } }
    }

    public static class EKConst
    {
        /// <summary>
        /// No bottom detected
        /// </summary>
        public static double NO_BOTTOM_DETECTED { get { return 0.0; } }
        /// <summary>
        /// No bottom detection done
        /// </summary>
        public static double BOTTOM_NOT_CALCULATED { get { return -1.0; } }
        /// <summary>
        /// Smallest value of the power received
        /// </summary>
        public static Int16 ABS_MIN_POWER_RECEIVED_VALUE { get { return -20000; } }
        /// <summary>
        /// 6 dB Ekco Integer representation
        /// </summary>
        public static Int16 EKINT_6_DB { get { return 512; } }
        /// <summary>
        /// 12 dB Ekco Integer representation
        /// </summary>
        public static Int16 EKINT_12_DB { get { return 1024; } }
        /// <summary>
        /// 24 dB Ekco Integer representation
        /// </summary>
        public static Int16 EKINT_24_DB { get { return 2048; } }
        /// <summary>
        /// Phase step resolution in degrees
        /// </summary>
        public static double PhaseStepResolution { get { return 360.0 / 256.0; } }
        /// <summary>
        /// Smallest target strength value [dB]
        /// </summary>
        public static double ABS_MIN_TS { get { return -100.0; } }
        /// <summary>
        /// Saved Frequencyrange in 1000 Hz steps
        /// </summary>
        public static Int16 NUMFREQUENCIES { get { return 1000; } }
    }

    public static class EKMessages
    {
        /// <summary>
        /// The COM success result the persistence calls return.
        /// </summary>
        public static int S_OK { get { return 0; } }
        /// <summary>
        /// Each message number is the private base 1096 plus an offset. For example, 1096 + 5 =
        /// 1101 and 1096 + 84 = 1180. Two messages must never share an offset.
        /// </summary>
        public static int WM_GRID_RECALCULATION { get { return WM_USER_ID_BASE + 5; } }
        public static int WM_CHANGE_CURSOR { get { return WM_USER_ID_BASE + 6; } }
        public static int WM_NEW_LOG_INTERVALL { get { return WM_USER_ID_BASE + 11; } }
        public static int WM_GET_TOOLTIP_TEXT { get { return WM_USER_ID_BASE + 13; } }
        public static int WM_LOG_INTERVALL_TERM { get { return WM_USER_ID_BASE + 78; } }
        public static int WM_KEY_COMMAND { get { return WM_USER_ID_BASE + 80; } }
        public static int WM_BEAM_CHANGE { get { return WM_USER_ID_BASE + 84; } }
        /// <summary>
        /// These two IDs are absolute numbers and do not use the base offset.
        /// </summary>
        public static int ID_VERTICAL_SCALE_FLAG { get { return 32981; } }
        public static int ID_BOTTOM_LINE_FLAG { get { return 32982; } }
        /// <summary>
        /// The base is a const, so the properties above can use it even though it is declared after
        /// them.
        /// </summary>
        private const int WM_USER_ID_BASE = 1096;
    }

    /// <summary>
    /// Every mode is a distinct power of two, so modes can be combined with | and tested with
    /// &amp;. A new mode must use a bit that is not already taken.
    /// </summary>
    public static class OperationModes
    {
        /// <summary>
        /// Program is ready to record data
        /// </summary>
        public static UInt32 OM_STARTED { get { return 1; } }
        /// <summary>
        /// Normal recording
        /// </summary>
        public static UInt32 OM_NORMAL { get { return 16; } }
        /// <summary>
        /// Player program is running
        /// </summary>
        public static UInt32 OM_REPLAY { get { return 32; } }
        /// <summary>
        /// Transceiverinterface are installed
        /// </summary>
        public static UInt32 OM_TR_INSTALLED { get { return 64; } }
        /// <summary>
        /// Programs are local, no remote Python servers
        /// </summary>
        public static UInt32 OM_LOCAL_RUNNNING { get { return 256; } }
        /// <summary>
        /// Prepare for terminating screen manager process
        /// </summary>
        public static UInt32 OM_SCREEN_MANAGER_TERMINATE { get { return 4096; } }
        /// <summary>
        /// Starting screen manager process (first terminate)
        /// </summary>
        public static UInt32 OM_SCREEN_MANAGER_START { get { return 8192; } }
        /// <summary>
        /// Screen manager is started
        /// </summary>
        public static UInt32 OM_SCREEN_MANAGER_SUPPRESS { get { return 16384; } }
    }
}

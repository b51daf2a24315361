/*
 * Supplies fixed English display texts as static read-only properties. Each getter returns a
 * string literal, so there is no lookup, no culture and no state: every call gives the same text
 * whatever language is selected. Several properties return identical texts, so a caller cannot
 * tell them apart by the text alone, and some texts end in a space so a name can be appended. No
 * property calls another. LanguageManager.GetString also returns its input unchanged, so passing
 * one of these texts through it changes nothing.
 */
namespace Lornevia.LanguageManagement.LanguageTexts.Properties
{
    /// <summary>
    /// The shared language texts the dialogs show directly (the English texts).
    /// </summary>
    public static class Resources
    {
        public static string DeleteLicenceText2 { get { return "?"; } }

        /// <summary>
        /// Ends with a space, so a name concatenated directly after it stays separated;
        /// DeleteSensorText has the same form.
        /// </summary>
        public static string DeleteTransducerText { get { return "Delete the transducer "; } }

        public static string BottomDepth_Generic { get { return "Bottom depth"; } }

        /// <summary>
        /// Unlike DeleteTransducerText, this has no trailing space and is a whole text on its own.
        /// </summary>
        public static string DeleteTransducerText2 { get { return "Delete transducer"; } }

        public static string Downwards { get { return "Downwards"; } }

        public static string Upwards { get { return "Upwards"; } }

        /// <summary>
        /// Both product information properties return the same text, so which one a dialog uses
        /// changes nothing that is shown.
        /// </summary>
        public static string ProductInformationLornevia_AboutBox { get { return "Product information"; } }

        public static string ProductInformationLormemex_AboutBox { get { return "Product information"; } }

        public static string TransducerHullMounted_Generic { get { return "Hull mounted"; } }

        public static string TransducerTowed_Generic { get { return "Towed"; } }

        /// <summary>
        /// Same text as DropKeel_Generic, so the two read alike in any list that shows both.
        /// </summary>
        public static string TransducerDropKeel_Generic { get { return "Drop keel"; } }

        public static string TransducerSubsea_Generic { get { return "Subsea"; } }

        /// <summary>
        /// Same text as Port_Generic_AsInInputPort; the orientation sense and the input port sense
        /// share one text.
        /// </summary>
        public static string TransducerOrientationPort_Generic { get { return "Port"; } }

        public static string TransducerOrientationStarboard_Generic { get { return "Starboard"; } }

        /// <summary>
        /// Vertical and Horizontal share the TransducerOrientation prefix with Port and Starboard,
        /// so an orientation list can draw on all four.
        /// </summary>
        public static string TransducerOrientationVertical_Generic { get { return "Vertical"; } }

        public static string TransducerOrientationHorizontal_Generic { get { return "Horizontal"; } }

        public static string DeleteSensorText { get { return "Delete the sensor "; } }

        public static string DeleteSensorText2 { get { return "Delete sensor"; } }

        /// <summary>
        /// Has no spaces, unlike the other texts, and equals the property name without its String
        /// suffix.
        /// </summary>
        public static string InternalSystemPortString { get { return "InternalSystemPort"; } }

        public static string GPS_Generic { get { return "GPS"; } }

        public static string SpeedLog_Generic { get { return "Speed log"; } }

        public static string MotionTSS1_Generic { get { return "Motion TSS1"; } }

        public static string MotionEM3000_Generic { get { return "Motion EM3000"; } }

        public static string Annotation_Generic { get { return "Annotation"; } }

        public static string Annotations_Generic { get { return "Annotations"; } }

        public static string ManualAnnotation_Generic { get { return "Manual annotation"; } }

        public static string AuditOutput_Generic { get { return "Audit output"; } }

        /// <summary>
        /// SelectChannel is a short label, while SelectVerticalChannelMessage is a whole prompt;
        /// they are separate literals.
        /// </summary>
        public static string SelectChannel { get { return "Select channel"; } }

        public static string SelectVerticalChannelMessage { get { return "Select a vertical channel"; } }

        /// <summary>
        /// The _Short and _short texts are two letters each, except TargetsAndScatter_Short, and
        /// sit beside longer _Generic texts such as Power_Generic.
        /// </summary>
        public static string Power_Short { get { return "Sp"; } }

        public static string Power_Generic { get { return "Power"; } }

        public static string Scatter_Volume_short { get { return "Sv"; } }

        public static string School_Generic { get { return "School"; } }

        public static string Scatter_Short { get { return "Sa"; } }

        public static string Fish_Generic { get { return "Fish"; } }

        public static string Target_Strength_Short { get { return "TS"; } }

        public static string Targets_Generic { get { return "Targets"; } }

        /// <summary>
        /// Equals the Target_Strength_Short and Scatter_Volume_short texts joined by a slash; it is
        /// a separate literal, so changing either of those leaves this one unchanged.
        /// </summary>
        public static string TargetsAndScatter_Short { get { return "TS/Sv"; } }

        public static string TargetMix { get { return "Target mix"; } }

        public static string RangeBottom { get { return "Range bottom"; } }

        public static string RangeSurface { get { return "Range surface"; } }

        public static string Configuration_Generic { get { return "Configuration"; } }

        /// <summary>
        /// Carries no detail of which setting is invalid; a caller that needs to name the setting
        /// must add that text itself.
        /// </summary>
        public static string InvalidSettingsMessage { get { return "Invalid settings"; } }

        public static string Markers_Generic { get { return "Markers"; } }

        public static string ProcessedDataOutput_Generic { get { return "Processed data output"; } }

        public static string StartRelativeSurface { get { return "Start relative surface"; } }

        public static string StartRelativeBottom { get { return "Start relative bottom"; } }

        /// <summary>
        /// Range and Range_Generic return the same text.
        /// </summary>
        public static string Range { get { return "Range"; } }

        public static string RelayOutput_Generic { get { return "Relay output"; } }

        public static string RemoteControl { get { return "Remote control"; } }

        public static string Temperature_Generic { get { return "Temperature"; } }

        public static string SoundSpeed_Generic { get { return "Sound speed"; } }

        public static string Speed_Generic { get { return "Speed"; } }

        public static string Gyro_Generic { get { return "Gyro"; } }

        public static string CableCounter_Generic { get { return "Cable counter"; } }

        public static string WaterLevel_Generic { get { return "Water level"; } }

        public static string DropKeel_Generic { get { return "Drop keel"; } }

        public static string EchoDepth_Generic { get { return "Echo depth"; } }

        public static string AuditString { get { return "Audit"; } }

        public static string BottomDetectionLower_Generic { get { return "Bottom detection lower"; } }

        public static string BottomDetectionUpper_Generic { get { return "Bottom detection upper"; } }

        public static string ChannelName_Generic { get { return "Channel name"; } }

        public static string Channel_Generic { get { return "Channel"; } }

        public static string Channels_Generic { get { return "Channels"; } }

        public static string CopyrightLormemex { get { return "Copyright Lormemex"; } }

        public static string CustomName_Generic { get { return "Custom name"; } }

        public static string Datagram_Generic { get { return "Datagram"; } }

        public static string DepthOutput_Generic { get { return "Depth output"; } }

        public static string Empty_Generic { get { return ""; } }

        public static string Environment_Generic { get { return "Environment"; } }

        public static string FileOverwriteMessage { get { return "The file exists already. Overwrite it?"; } }

        public static string Installation_Generic { get { return "Installation"; } }

        public static string Model_Generic { get { return "Model"; } }

        public static string Mounting_Generic { get { return "Mounting"; } }

        public static string None { get { return "None"; } }

        public static string OffsetXYZ_Generic { get { return "Offset X/Y/Z"; } }

        public static string Orientation_Generic { get { return "Orientation"; } }

        public static string Port_Generic_AsInInputPort { get { return "Port"; } }

        public static string PulseLength_Generic { get { return "Pulse length"; } }

        public static string Range_Generic { get { return "Range"; } }

        public static string Salinity_Generic { get { return "Salinity"; } }

        public static string Sensor_Generic { get { return "Sensor"; } }

        public static string Sensors_Generic { get { return "Sensors"; } }

        public static string SerialNumber_Generic { get { return "Serial number"; } }

        public static string SoundVelocity_Generic { get { return "Sound velocity"; } }

        public static string TalkerID_InNMEAprotocol { get { return "Talker ID"; } }

        public static string TransducerDepth_Generic { get { return "Transducer depth"; } }

        public static string Transducer_Generic { get { return "Transducer"; } }

        public static string Transducers_Generic { get { return "Transducers"; } }

        public static string Transmitpower { get { return "Transmit power"; } }

        /// <summary>
        /// TVG stays in capitals, like GPS and TS, while most other texts use sentence case.
        /// </summary>
        public static string TvgType_Generic { get { return "TVG type"; } }

        public static string Type_Generic { get { return "Type"; } }

        public static string Surface { get { return "Surface"; } }

        public static string Pelagic { get { return "Pelagic"; } }

        public static string Bottom_Generic { get { return "Bottom"; } }

        /// <summary>
        /// Not equal to StartRelativeSurface's text, so a check for equal texts between the two
        /// fails.
        /// </summary>
        public static string StartSurface_Generic { get { return "Start re Surface"; } }

        /// <summary>
        /// NewLayerDialog and LayerPropertiesDialog are title cased, unlike most texts here, which
        /// capitalize only their first word.
        /// </summary>
        public static string NewLayerDialog { get { return "New Layer"; } }

        public static string LayerPropertiesDialog { get { return "Layer Properties"; } }

        /// <summary>
        /// The four slider view texts go full, half, quarter and eighth; they are texts only, so a
        /// caller that needs the fraction must keep its own value.
        /// </summary>
        public static string CalculationIntervalFormViewModel_SliderViewSection_Full_view { get { return "Full view"; } }

        public static string CalculationIntervalFormViewModel_SliderViewSection__1_2_view { get { return "1/2 view"; } }

        public static string CalculationIntervalFormViewModel_SliderViewSection__1_4_view { get { return "1/4 view"; } }

        public static string CalculationIntervalFormViewModel_SliderViewSection__1_8_view { get { return "1/8 view"; } }
    }
}

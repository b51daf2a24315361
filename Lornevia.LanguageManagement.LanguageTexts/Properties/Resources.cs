namespace Lornevia.LanguageManagement.LanguageTexts.Properties
{
    /// <summary>
    /// The shared language texts the dialogs show directly (the English texts).
    /// </summary>
    public static class Resources
    {
        public static string DeleteLicenceText2 { get { return "?"; } }

        public static string DeleteTransducerText { get { return "Delete the transducer "; } }

        public static string DeleteTransducerText2 { get { return "Delete transducer"; } }

        public static string Downwards { get { return "Downwards"; } }

        public static string Upwards { get { return "Upwards"; } }

        public static string ProductInformationLornevia_AboutBox { get { return "Product information"; } }

        public static string ProductInformationLormemex_AboutBox { get { return "Product information"; } }

        public static string TransducerHullMounted_Generic { get { return "Hull mounted"; } }

        public static string TransducerTowed_Generic { get { return "Towed"; } }

        public static string TransducerDropKeel_Generic { get { return "Drop keel"; } }

        public static string TransducerSubsea_Generic { get { return "Subsea"; } }

        public static string TransducerOrientationPort_Generic { get { return "Port"; } }

        public static string TransducerOrientationStarboard_Generic { get { return "Starboard"; } }

        public static string TransducerOrientationVertical_Generic { get { return "Vertical"; } }

        public static string TransducerOrientationHorizontal_Generic { get { return "Horizontal"; } }

        public static string DeleteSensorText { get { return "Delete the sensor "; } }

        public static string DeleteSensorText2 { get { return "Delete sensor"; } }

        public static string InternalSystemPortString { get { return "InternalSystemPort"; } }

        public static string GPS_Generic { get { return "GPS"; } }

        public static string SpeedLog_Generic { get { return "Speed log"; } }

        public static string MotionTSS1_Generic { get { return "Motion TSS1"; } }

        public static string MotionEM3000_Generic { get { return "Motion EM3000"; } }

        public static string Annotation_Generic { get { return "Annotation"; } }

        public static string RemoteControl { get { return "Remote control"; } }

        public static string Temperature_Generic { get { return "Temperature"; } }

        public static string SoundSpeed_Generic { get { return "Sound speed"; } }

        public static string Speed_Generic { get { return "Speed"; } }

        public static string Gyro_Generic { get { return "Gyro"; } }

        public static string CableCounter_Generic { get { return "Cable counter"; } }

        public static string WaterLevel_Generic { get { return "Water level"; } }

        public static string DropKeel_Generic { get { return "Drop keel"; } }

        public static string EchoDepth_Generic { get { return "Echo depth"; } }
    }
}

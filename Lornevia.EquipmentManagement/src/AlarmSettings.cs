namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// A class containing alarm settings.
    /// </summary>
    public class AlarmSettings
    {
        /// <summary>
        /// Gets or sets the alarm limit high setting values.
        /// </summary>
        public double[] AlarmLimitHi { get; set; }

        /// <summary>
        /// Gets or sets the alarm limit low setting values.
        /// </summary>
        public double[] AlarmLimitLo { get; set; }

        /// <summary>
        /// Gets or sets the alarm audio setting values.
        /// </summary>
        public int[] AlarmAudio { get; set; }

        /// <summary>
        /// Gets or sets the alarm message setting values.
        /// </summary>
        public int[] AlarmMessage { get; set; }

        /// <summary>
        /// Initializes a new instance of the AlarmSettings class.
        /// </summary>
        /// <param name="alarmLimitHi">The high alarm limits.</param>
        /// <param name="alarmLimitLo">The low alarm limits.</param>
        /// <param name="alarmAudio">The alarm audio settings.</param>
        /// <param name="alarmMessage">The alarm message settings.</param>
        public AlarmSettings(double[] alarmLimitHi, double[] alarmLimitLo, int[] alarmAudio, int[] alarmMessage)
        {
            // The arrays are stored as given, not copied, so later changes by the caller to these
            // arrays show up in this instance, and the reverse. Null is accepted for any argument.
            AlarmLimitHi = alarmLimitHi;
            AlarmLimitLo = alarmLimitLo;
            // No length check is made, so the four arrays may differ in length. Code that reads
            // them together by alarm index must check each length itself.
            AlarmAudio = alarmAudio;
            AlarmMessage = alarmMessage;
        }
    }
}

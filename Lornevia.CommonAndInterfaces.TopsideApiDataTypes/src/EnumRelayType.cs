namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Relay datagram type
    /// </summary>
    public enum EnumRelayType
    {
        /// <summary>
        /// MotionSensor.
        /// </summary>
        MotionSensor = 0,
        /// <summary>
        /// Navigation.
        /// </summary>
        Navigation = 1,
        /// <summary>
        /// Annotation.
        /// </summary>
        Annotation = 2,
        /// <summary>
        /// SoundVelocity.
        /// </summary>
        SoundVelocity = 3,
        /// <summary>
        /// Temperature.
        /// </summary>
        Temperature = 4
    }
}

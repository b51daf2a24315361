using System;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Environment parameter.
    /// </summary>
    public enum EnvironmentParameterType
    {
        /// <summary>
        /// Sound velocity.
        /// </summary>
        EnvironmentSoundVelocity,
        /// <summary>
        /// Temperature.
        /// </summary>
        EnvironmentTemperature,
        /// <summary>
        /// Salinity.
        /// </summary>
        EnvironmentSalinity
    }
}

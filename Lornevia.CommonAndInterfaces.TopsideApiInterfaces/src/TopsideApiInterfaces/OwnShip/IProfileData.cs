/*
 * Read-only view of one sound velocity profile: text header fields, List<double> series for depth
 * and the measured quantities, and double summary values.
 */
using System.Collections.Generic;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    public interface IProfileData
    {
        string ProfileName { get; }
        string LaunchDate { get; }
        string LaunchTime { get; }
        string Latitude { get; }
        string Longitude { get; }
        string Memo { get; }
        double Width { get; }

        /// <summary>
        /// The getters return List&lt;double&gt;, so callers receive a mutable collection type even
        /// though the properties have no setter.
        /// </summary>
        List<double> Depth { get; }

        List<double> Temperature { get; }

        List<double> Conductivity { get; }

        List<double> Salinity { get; }

        List<double> SoundVelocity { get; }
        double MeanSoundSpeed { get; }

        List<double> Density { get; }

        double MeanTemperature { get; }
        double TemperatureIfNotMeasured { get; }
        double SalinityIfNotMeasured { get; }
    }
}

using System.Collections.Generic;
using System.Linq;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Exposes a SoundVelocityProfile struct through IProfileData, or turns any IProfileData into
    /// that struct.
    /// </summary>
    public class SoundVelocityProfileConverter : IProfileData
    {
        /// <summary>
        /// The struct is held by value, so the per-field writes in the constructor change this
        /// field directly.
        /// </summary>
        private SoundVelocityProfile _svp; // Struct is a value type!
        #region Construction & destruction
        public SoundVelocityProfileConverter(IProfileData profileData)
        {
            _svp.ProfileName = profileData.ProfileName;
            _svp.LaunchDate = profileData.LaunchDate;
            _svp.LaunchTime = profileData.LaunchTime;
            _svp.Latitude = profileData.Latitude;
            _svp.Longitude = profileData.Longitude;
            _svp.Memo = profileData.Memo;
            _svp.Width = profileData.Width;
            // The lists are copied into arrays, so later changes to the source lists do not reach
            // this profile. A null list throws here.
            _svp.Depth = profileData.Depth.ToArray();
            _svp.Temperature = profileData.Temperature.ToArray();
            _svp.Conductivity = profileData.Conductivity.ToArray();
            _svp.Salinity = profileData.Salinity.ToArray();
            _svp.SoundVelocity = profileData.SoundVelocity.ToArray();
            _svp.Density = profileData.Density.ToArray();
            _svp.MeanSoundSpeed = profileData.MeanSoundSpeed;
            _svp.MeanTemperature = profileData.MeanTemperature;
            _svp.TemperatureIfNotMeasured = profileData.TemperatureIfNotMeasured;
            _svp.SalinityIfNotMeasured = profileData.SalinityIfNotMeasured;
        }

        public SoundVelocityProfileConverter(SoundVelocityProfile soundVelocityProfile)
        {
            // The struct is copied, but its arrays are still shared with the caller's copy.
            _svp = soundVelocityProfile;
        }

        #endregion

        /// <summary>
        /// Returns a copy of the struct; its arrays are the same instances held here.
        /// </summary>
        public SoundVelocityProfile svpStruct()
        {
            return _svp;
        }

        #region Properties

        /// <summary>
        /// Gets the profile name
        /// </summary>
        public string ProfileName
        {
            get
            {
                return _svp.ProfileName;
            }
        }

        /// <summary>
        /// Gets profile launchdate.
        /// </summary>
        public string LaunchDate
        {
            get
            {
                return _svp.LaunchDate;
            }
        }

        /// <summary>
        /// Gets profile launch time.
        /// </summary>
        public string LaunchTime
        {
            get
            {
                return _svp.LaunchTime;
            }
        }

        /// <summary>
        /// Gets profile Latitude.
        /// </summary>
        public string Latitude
        {
            get
            {
                return _svp.Latitude;
            }
        }

        /// <summary>
        /// Gets profile Longitude.
        /// </summary>
        public string Longitude
        {
            get
            {
                return _svp.Longitude;
            }
        }

        /// <summary>
        /// Gets memo data
        /// </summary>
        public string Memo
        {
            get
            {
                return _svp.Memo;
            }
        }

        /// <summary>
        /// Gets profile width.
        /// </summary>
        public double Width
        {
            get
            {
                return _svp.Width;
            }
        }

        /// <summary>
        /// Gets profile depth array.
        /// </summary>
        public List<double> Depth
        {
            get
            {
                // Each read builds a new list, so changes to it are not kept; cache the result in
                // loops.
                return _svp.Depth.ToList<double>();
            }
        }

        /// <summary>
        /// Gets profile temperature array.
        /// </summary>
        public List<double> Temperature
        {
            get
            {
                return _svp.Temperature.ToList<double>();
            }
        }

        /// <summary>
        /// Gets profile conductivity array.
        /// </summary>
        public List<double> Conductivity
        {
            get
            {
                return _svp.Conductivity.ToList<double>();
            }
        }

        /// <summary>
        /// Gets profile salinity array.
        /// </summary>
        public List<double> Salinity
        {
            get
            {
                return _svp.Salinity.ToList<double>();
            }
        }

        /// <summary>
        /// Gets profile sound velocity array.
        /// </summary>
        public List<double> SoundVelocity
        {
            get
            {
                return _svp.SoundVelocity.ToList<double>();
            }
        }

        /// <summary>
        /// Gets profile density array.
        /// </summary>
        public List<double> Density
        {
            get
            {
                return _svp.Density.ToList<double>();
            }
        }
        
        /// <summary>
        /// Gets profile mean sound speed.
        /// </summary>
        public double MeanSoundSpeed
        {
            get
            {
                return _svp.MeanSoundSpeed;
            }
        }

        /// <summary>
        /// Gets profile mean temperature.
        /// </summary>
        public double MeanTemperature
        {
            get
            {
                return _svp.MeanTemperature;
            }
        }

        /// <summary>
        /// Get profile temperature if not measured 
        /// </summary>
        public double TemperatureIfNotMeasured
        {
            get
            {
                return _svp.TemperatureIfNotMeasured;
            }
        }


        /// <summary>
        /// Get profile salinity if not measured 
        /// </summary>
        public double SalinityIfNotMeasured
        {
            get
            {
                return _svp.SalinityIfNotMeasured;
            }
        }
        #endregion
    }
}

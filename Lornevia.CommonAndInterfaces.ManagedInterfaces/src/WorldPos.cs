/*
 * Stores a position as an easting and northing pair of doubles in a mutable struct.
 */
using System.Diagnostics;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Because WorldPos is a struct, it is copied on assignment, so setting Easting or Northing on
    /// a copy leaves the original unchanged. The default value has easting 0 and northing 0.
    /// </summary>
    [DebuggerDisplay("Easting = {Easting}, Northing = {Northing}")]
    public struct WorldPos
    {
        private double _easting;
        private double _northing;

        public WorldPos(double easting, double northing)
        {
            _easting = easting;
            _northing = northing;
        }

        /// <summary>
        /// Gets or sets easting of WorldPos
        /// </summary>
        public double Easting
        {
            get
            {
                return _easting;
            }
            set
            {
                _easting = value;
            }
        }

        /// <summary>
        /// Gets or sets northing of WorldPos
        /// </summary>
        public double Northing
        {
            get
            {
                return _northing;
            }
            set
            {
                _northing = value;
            }
        }
    }
}

/*
 * COM-visible conversion of forward, athwart and depth offsets into latitude and longitude, or
 * into easting and northing.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IHtcsTransformation {
        /// <summary>
        /// Returns an int and writes each result through out parameters.
        /// </summary>
        int Htcs2World(double forward, double athwart, double rDepth, out double wLatitude, out double wLongitude, out double aDepth);
        int Htcs2EastingNorthing(double forward, double athwart, double rDepth, out double easting, out double northing, out double aDepth);
    }
}

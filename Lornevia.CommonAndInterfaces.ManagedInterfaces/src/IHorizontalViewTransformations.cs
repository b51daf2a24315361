/*
 * Maps view points to geographic positions, and gives bearings and range from the antenna, and
 * bearings from the vessel, to a latitude and longitude. It also holds north-up and true-motion
 * flags.
 */
using System.Windows;
using System.Windows.Interop;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IHorizontalViewTransformations : IViewTransformation
    {
        GeoPos? View2Geo(Point point);
        /// <summary>
        /// Bool-and-out form of the nullable View2Geo above.
        /// </summary>
        bool View2Geo(Point viewPoint, out double latitude, out double longitude);
        double RelativeBearingFromAntenna(double latitude, double longitude);
        double TrueBearingFromAntenna(double latitude, double longitude);
        /// <summary>
        /// Only the antenna has a range method; the vessel has bearing methods only.
        /// </summary>
        double RangeFromAntenna(double latitude, double longitude);
        double RelativeBearingFromVessel(double latitude, double longitude);
        double TrueBearingFromVessel(double latitude, double longitude);
        bool NorthUp {get; set;}
        bool TrueMotion { get; set;}
    }
}

/*
 * Carries a bottom profile in an event argument. Also defines DevPoint, a serializable pair of raw
 * compass reading and offset that DeviationCurve stores as its points.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class BottomProfileDataEventArgs : EventArgs
    {
        public BottomProfileDataEventArgs(BottomProfileData profileData)
        {
            BottomProfile = profileData;
        }

        public BottomProfileData BottomProfile { get; private set; }
    }

    /// <summary>
    /// DevPoint is a struct, so copying a list of DevPoint values duplicates the points themselves,
    /// not just references to them.
    /// </summary>
    [Serializable]
    public struct DevPoint
    {
        public double RawCompassReading;
        public double Offset;

        public DevPoint(double r, double o)
        {
            RawCompassReading = r;
            Offset = o;
        }
    }
}

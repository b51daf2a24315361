/*
 * Bundles detector settings with a detection threshold and its minimum and maximum.
 * ITrackerConfiguration reads and writes it whole as the object alarm settings.
 */
using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Object alarm settings.
    /// </summary>
    [Guid ("C17B5BB0-A560-402E-B8E0-1DA275DB463A"), ComVisible (true)]
    public struct ObjectAlarmSettingsStruct
    {
        public DetectorSettingsStruct DetectorSettings;

        public double DetectionThreshold;
        public double DetectionThresholdMin;
        public double DetectionThresholdMax;
    }
}

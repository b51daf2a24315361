/*
 * Flattens DetectorSettings into plain doubles for COM, keeping the order of the data contract,
 * with the integer DetectorMode last. The struct has no explicit layout attribute, so the default
 * sequential layout of C# structs keeps this field order.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Detector settings, each with its allowed Max and Min.
    /// </summary>
    [ComVisible(true)]
    [Guid("0B96407A-3C63-4B98-A3E7-DF3DFF90CCE9")]
    public struct DetectorSettingsStruct
    {
        /// <summary>
        /// Fields come in value, Max, Min triples, so adding a setting means adding three fields
        /// together in that order.
        /// </summary>
        public double DetectorReference;
        public double DetectorReferenceMax;
        public double DetectorReferenceMin;
        public double DetectorGuard;
        public double DetectorGuardMax;
        public double DetectorGuardMin;
        public double DetectorCut;
        public double DetectorCutMax;
        public double DetectorCutMin;
        public double BlobAreaMaximum;
        public double BlobAreaMaximumMax;
        public double BlobAreaMaximumMin;
        public double BlobAreaMinimum;
        public double BlobAreaMinimumMax;
        public double BlobAreaMinimumMin;
        public double DetectorRangeMinimum;
        public double DetectorRangeMinimumMax;
        public double DetectorRangeMinimumMin;
        public double DetectorProbabilityOfFalseAlarm;
        public double DetectorProbabilityOfFalseAlarmMax;
        public double DetectorProbabilityOfFalseAlarmMin;
        /// <summary>
        /// The detector mode carries no limits.
        /// </summary>
        public Int32 DetectorMode;
    }
}

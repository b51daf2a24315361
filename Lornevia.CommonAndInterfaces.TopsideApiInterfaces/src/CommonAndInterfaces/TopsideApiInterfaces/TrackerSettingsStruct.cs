/*
 * COM-visible value type that carries tracker settings: nested detector settings, an AutoTrackInit
 * integer, and Int32 or double tracker parameters, each followed by its own Max and Min fields.
 * Because it is a struct, assigning it copies every field, so editing a copy leaves the source
 * unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Struct to be used to show the current Tracker Settings
    /// </summary>
    [ComVisible(true)]
    [Guid("05C05F85-18C0-4155-8643-AB96A9C3529D")]
    
    public struct TrackerSettingsStruct
    {
        public DetectorSettingsStruct DetectorSettings;
        public Int32 AutoTrackInit;
        /// <summary>
        /// Each setting is grouped with its limits. For example, TrackerStateCandidateToTracked
        /// sits with TrackerStateCandidateToTrackedMax and TrackerStateCandidateToTrackedMin. The
        /// struct itself never checks that the value lies between them.
        /// </summary>
        public Int32 TrackerStateCandidateToTracked;
        public Int32 TrackerStateCandidateToTrackedMax;
        public Int32 TrackerStateCandidateToTrackedMin;
        public Int32 TrackerStateMissingToLost;
        public Int32 TrackerStateMissingToLostMax;
        public Int32 TrackerStateMissingToLostMin;
        public double TrackerMaxSpeed;
        public double TrackerMaxSpeedMax;
        public double TrackerMaxSpeedMin;
        public double TrackerMinSpeed;
        public double TrackerMinSpeedMax;
        public double TrackerMinSpeedMin;
    }
}

/*
 * Mutable struct pairing bottom type, target strength and ambient noise level, each with a
 * matching Manual flag. A default instance holds zeros and false flags.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public struct ManualLiveValues
    {
        public int BottomType { get; set; }
        public double TargetStrength { get; set; }
        public double AmbientNoiseLevel { get; set; }
        public bool BottomTypeManual { get; set; }
        public bool TargetStrengthManual { get; set; }
        public bool AmbientNoiseLevelManual { get; set; }
    }
}

/*
 * String keys for the panes and for history. Several values differ from their constant names:
 * SingleTargetPositionPane is "TargetPositionPane", TsDistributionPane is "DistributionPane", and
 * BottomHardnessPane is "HardnessPane". When matching, compare against the constant's value, not
 * its name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public static class ModeText
    {
        public const string BiomassPane = "BiomassPane";
        public const string BottomHardnessPane = "HardnessPane";
        public const string ColorPane = "ColorPane";
        public const string DepthPane = "DepthPane";
        public const string EchoPositionIndicatorPane = "EchoPositionIndicatorPane";
        public const string FrequencyResponsePane = "FrequencyResponsePane";
        public const string NumericalPane = "NumericalPane";
        public const string OsciloscopePane = "OsciloscopePane";
        public const string PowerSupplyPane = "PowerSupplyPane";
        public const string ScatteringVolumePane = "ScatteringVolumePane";
        public const string SingleTargetPositionPane = "TargetPositionPane";
        public const string TsDistributionPane = "DistributionPane";
        public const string ZoomPane = "ZoomPane";

        public const string History = "History";

    }
}

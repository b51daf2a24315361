using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// The beam types a channel's BeamType holds, by the names of the transducer files.
    /// </summary>
    internal static class BeamTypeEnum
    {
        public const int General = (int)enumBeamType.BeamTypeSingle;
        public const int Split = (int)enumBeamType.BeamTypeSplit;
        public const int Split3 = (int)enumBeamType.BeamTypeSplit3;
        public const int Split2 = (int)enumBeamType.BeamTypeSplit2;
        public const int Split3Center = (int)enumBeamType.BeamTypeSplit3C;
        public const int Split3CenterNarrow = (int)enumBeamType.BeamTypeSplit3CN;
        public const int Split3CenterWide = (int)enumBeamType.BeamTypeSplit3CW;
    }
}

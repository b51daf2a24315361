/*
 * Groups text symbols by area into static nested classes that contain public sbyte* fields and
 * nothing else. There are no methods, so every use reads a field directly. Each field keeps the
 * null value the runtime gives a static pointer until some code assigns it. Names repeat across
 * groups and with the top-level Module1, yet each declaration has its own storage, so two fields
 * with the same name can hold different addresses.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// Symbols of the native CommonTexts tables that the parameter texts read. No text is held here:
    /// the pointers stay null, so the getters return null.
    /// </summary>
    public static unsafe class CommonTexts
    {
        /// <summary>
        /// The unsafe modifier on CommonTexts makes its whole body an unsafe context, which is why
        /// this and the other nested classes can declare pointer fields without their own unsafe
        /// keyword. A class moved out of CommonTexts would need the modifier added. ZoomRangeString
        /// here is a separate field from PingSubscription.ZoomRangeString.
        /// </summary>
        public static class Echogram
        {
            public static sbyte* BiomassDisplayString;
            public static sbyte* CurrentPingNumberString;
            public static sbyte* ZoomActiveString;
            public static sbyte* ZoomChangedString;
            public static sbyte* ZoomPinnedString;
            public static sbyte* ZoomRangeStartString;
            public static sbyte* ZoomRangeString;
            public static sbyte* ZoomStartPingString;
            public static sbyte* ZoomStopPingString;
        }

        /// <summary>
        /// Callers reach these fields as CommonTexts.General plus the field name. Nothing links
        /// them to similarly named fields in other groups.
        /// </summary>
        public static class General
        {
            public static sbyte* AssemblyNameString;
            public static sbyte* AssemblyTypeString;
            public static sbyte* DebugFlagString;
            public static sbyte* DepthString;
            public static sbyte* NoneString;
        }

        public static class Localize
        {
            public static sbyte* LanguageString;
        }

        public static class RegionManager
        {
            public static sbyte* TargetData;
        }

        public static class MenuControl
        {
            public static sbyte* ColorScaleDialogString;
            public static sbyte* DeleteLayerString;
            public static sbyte* LookUpPathString;
            public static sbyte* MyLocationString;
        }

        /// <summary>
        /// Inside CommonTexts, an unqualified Module1 binds to this nested class rather than to the
        /// top-level Lornevia.CommonAndInterfaces.Interop.Module1, because nested members hide
        /// names from the enclosing namespace. Its bld and bli are distinct from the top-level
        /// fields of the same names, so setting one leaves the other null.
        /// </summary>
        public static class Module1
        {
            public static sbyte* awg;
            public static sbyte* awh;
            public static sbyte* awi;
            public static sbyte* bbu;
            public static sbyte* bbv;
            public static sbyte* bbw;
            public static sbyte* bbx;
            public static sbyte* bkx;
            public static sbyte* bky;
            public static sbyte* bkz;
            public static sbyte* bla;
            public static sbyte* blb;
            public static sbyte* blc;
            public static sbyte* bld;
            public static sbyte* ble;
            public static sbyte* blf;
            public static sbyte* blg;
            public static sbyte* blh;
            public static sbyte* bli;
            public static sbyte* blj;
            public static sbyte* blk;
        }

        /// <summary>
        /// Default is also declared in ScreenManagement and Namespace in SounderOperation, so
        /// callers must name the group, and assigning ParamAttributes.Default does not touch
        /// ScreenManagement.Default. The three separator fields are plain pointers like the rest.
        /// Code that splits text with them must handle null, since nothing here assigns them.
        /// </summary>
        public static class ParamAttributes
        {
            public static sbyte* AccessLevel;
            public static sbyte* ApplyToAllString;
            public static sbyte* Blink;
            public static sbyte* Default;
            public static sbyte* Description;
            public static sbyte* ElementCount;
            public static sbyte* Enabled;
            public static sbyte* EnumSeparator;
            public static sbyte* InputStatusString;
            public static sbyte* IsManual;
            public static sbyte* LanguageIdSeparator;
            public static sbyte* LockedString;
            public static sbyte* ManualValue;
            public static sbyte* Maximum;
            public static sbyte* Minimum;
            public static sbyte* Name;
            public static sbyte* Namespace;
            public static sbyte* Precision;
            public static sbyte* Status;
            public static sbyte* Step;
            public static sbyte* StorageString;
            public static sbyte* TitleTailString;
            public static sbyte* Type;
            public static sbyte* UnitIsRangeString;
            public static sbyte* UnitTypeString;
            public static sbyte* ValueList;
            public static sbyte* ValueListSeparator;
            public static sbyte* VisibleString;
        }

        /// <summary>
        /// This is the largest group. ControllingViewString and ModeEnumValString also exist in
        /// ScreenManagement, and ZoomRangeString exists in Echogram, each with its own storage.
        /// Writing one of these fields never updates its namesake in another group.
        /// </summary>
        public static class PingSubscription
        {
            public static sbyte* AlignmentString;
            public static sbyte* AmpGainString;
            public static sbyte* AudioTrainString;
            public static sbyte* AutoBearingString;
            public static sbyte* AutoTiltString;
            public static sbyte* BearingAngleString;
            public static sbyte* ControllingViewString;
            public static sbyte* CrossSectionString;
            public static sbyte* CurrentRealRangeString;
            public static sbyte* DirectionString;
            public static sbyte* DispGainString;
            public static sbyte* EndOfPingString;
            public static sbyte* FullPingNameString;
            public static sbyte* HorizontalSectionString;
            public static sbyte* HorizontalString;
            public static sbyte* HorizontalZoomString;
            public static sbyte* Log20GainString;
            public static sbyte* Log40GainString;
            public static sbyte* LowerLimitString;
            public static sbyte* LowerSectorTiltString;
            public static sbyte* MaxPixelsString;
            public static sbyte* MaxSamplesPerRangeString;
            public static sbyte* ModeEnumValString;
            public static sbyte* NumberOfBeamsString;
            public static sbyte* PPFilterString;
            public static sbyte* PPWinsonString;
            public static sbyte* ParentPingString;
            public static sbyte* PingNameString;
            public static sbyte* PingStartString;
            public static sbyte* PowerGainString;
            public static sbyte* PowerLevelString;
            public static sbyte* PulseFormString;
            public static sbyte* RangeDoubleString;
            public static sbyte* RangeStartDoubleString;
            public static sbyte* RealRangeString;
            public static sbyte* RequestedBearingString;
            public static sbyte* RequestedTiltString;
            public static sbyte* SamplesInPingString;
            public static sbyte* SamplesInScanString;
            public static sbyte* SectorNumberString;
            public static sbyte* SectorSizeString;
            public static sbyte* ShortPingNameString;
            public static sbyte* SonarProcessingManagerString;
            public static sbyte* SubscriptionCookieString;
            public static sbyte* SubscriptionNameString;
            public static sbyte* SwathManagerString;
            public static sbyte* SwathPingString;
            public static sbyte* TiltAngleString;
            public static sbyte* TiltCorrectionString;
            public static sbyte* TransceiverDataSubscriptionManagerString;
            public static sbyte* TransceiverRangeString;
            public static sbyte* TransceiverSettingsString;
            public static sbyte* TransceiverSpecificationString;
            public static sbyte* TypeNameString;
            public static sbyte* UpperLimitString;
            public static sbyte* VerticalSectionString;
            public static sbyte* VerticalString;
            public static sbyte* VerticalZoomString;
            public static sbyte* ZoomBearingStartString;
            public static sbyte* ZoomBearingStopString;
            public static sbyte* ZoomRangeString;
            public static sbyte* ZoomSectionString;
            public static sbyte* ZoomStartString;
        }

        /// <summary>
        /// Along with Default, ControllingViewString and ModeEnumValString, PaletteString is shared
        /// by name with ScreenManagement2. The two are independent fields, so code that expects the
        /// same address in both must assign each one.
        /// </summary>
        public static class ScreenManagement
        {
            public static sbyte* ActiveChannelInfoString;
            public static sbyte* ActiveObjectPointerString;
            public static sbyte* ActiveObjectString;
            public static sbyte* ActiveWindowString;
            public static sbyte* AddMenuWindowString;
            public static sbyte* CaptionString;
            public static sbyte* CenterBeamString;
            public static sbyte* ControllingViewString;
            public static sbyte* Default;
            public static sbyte* DepthUnitString;
            public static sbyte* FrameString;
            public static sbyte* GlobalDisplayCtrlString;
            public static sbyte* LayersString;
            public static sbyte* MaximizeString;
            public static sbyte* MaximizeWindowString;
            public static sbyte* MenuColumnString;
            public static sbyte* ModeEnumValString;
            public static sbyte* PaletteString;
            public static sbyte* ParentWindowString;
            public static sbyte* RemoveMenuWindowString;
            public static sbyte* ReplayLineString;
            public static sbyte* ScreenManagerString;
            public static sbyte* StateLoadedString;
            public static sbyte* TopLineString;
            public static sbyte* ViewHeightString;
            public static sbyte* ViewWidthString;
            public static sbyte* WindowListString;
            public static sbyte* WindowNumberString;
            public static sbyte* WindowTypeString;
            public static sbyte* WindowsString;
        }

        /// <summary>
        /// ScreenManagement2 is a separate class, so its fields are neither merged with
        /// ScreenManagement nor used as fallbacks for it. A null field here stays null even when
        /// the ScreenManagement field of the same name is set.
        /// </summary>
        public static class ScreenManagement2
        {
            public static sbyte* ColorSchemeString;
            public static sbyte* LowerEchogramString;
            public static sbyte* ModeControlString;
            public static sbyte* PaletteString;
            public static sbyte* SelectedPaletteString;
            public static sbyte* UpperEchogramString;
        }

        public static class SounderOperation
        {
            public static sbyte* FixedString;
            public static sbyte* InactiveString;
            public static sbyte* Namespace;
            public static sbyte* NormalString;
            public static sbyte* PlayStateString;
            public static sbyte* ReplayFileString;
            public static sbyte* ReplayString;
            public static sbyte* RunningString;
            public static sbyte* SimulationString;
            public static sbyte* StoppedString;
        }

        /// <summary>
        /// Like every group in CommonTexts, these fields are static. A value assigned in one test
        /// stays for the rest of the process unless it is set back to null, and no reset method
        /// exists, so each field has to be cleared by name.
        /// </summary>
        public static class ViewPosition
        {
            public static sbyte* HeightString;
            public static sbyte* LeftString;
            public static sbyte* TopString;
            public static sbyte* WidthString;
        }
    }
}

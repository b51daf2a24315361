using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.EchoSounderViews.WpfEchogram.Helpers
{
    /// <summary>
    /// The TVG choices of the echogram (no TVG, 20 log, 40 log, targets, targets with 40 log,
    /// user) under the names of the market segment: the scientific segment uses the processing
    /// names (Pr, Sv, Sp, TS, SpAndTS), hydrography its own, the others the generic ones. The
    /// Is* tests know the names of every segment.
    /// </summary>
    public class TvgAlternativeHolder
    {
        private string _noTvg = "NoTVG_Generic";
        private string _schoolTvg = "School";
        private string _fishTvg = "Fish";
        private string _targets = "Targets";
        private string _targetsSp = "TargetMix";

        /// <summary>
        /// Translates the names for display; without it the names are shown as they are.
        /// </summary>
        public ILanguageManager LanguageManager { get; set; }

        /// <summary>
        /// The TVG an echogram starts with: 20 log.
        /// </summary>
        public string DefaultValue
        {
            get { return _schoolTvg; }
        }

        public void SetMarketSegment(string marketSegment)
        {
            if (marketSegment == OptionsManagerMarketSegments.MarketSegmentScientificString)
            {
                _noTvg = EKText.PrString;
                _schoolTvg = EKText.SvString;
                _fishTvg = EKText.SpString;
                _targets = EKText.TSString;
                _targetsSp = EKText.SpAndTSString;
            }
            else if (marketSegment == OptionsManagerMarketSegments.MarketSegmentHydrographyString)
            {
                _noTvg = HydrographyTVG.NoTGV;
                _schoolTvg = HydrographyTVG.Log20TVG;
                _fishTvg = HydrographyTVG.Log40TVG;
                _targets = "Targets";
                _targetsSp = "TargetMix";
            }
            else
            {
                _noTvg = "NoTVG_Generic";
                _schoolTvg = "School";
                _fishTvg = "Fish";
                _targets = "Targets";
                _targetsSp = "TargetMix";
            }
        }

        // The parameter value of a choice, or its display text when display is set.

        public string NoTVG(bool display)
        {
            return Name(_noTvg, display);
        }

        public string SchoolTVG(bool display)
        {
            return Name(_schoolTvg, display);
        }

        public string FishTVG(bool display)
        {
            return Name(_fishTvg, display);
        }

        public string Targets(bool display)
        {
            return Name(_targets, display);
        }

        public string TargetsSp(bool display)
        {
            return Name(_targetsSp, display);
        }

        private string Name(string value, bool display)
        {
            if (!display || LanguageManager == null)
                return value;
            return LanguageManager.GetString(value) ?? value;
        }

        public bool IsTvgNo(string value)
        {
            return value == EKText.PrString || value == "NoTVG_Generic" || value == HydrographyTVG.NoTGV;
        }

        public bool IsTvg20(string value)
        {
            return value == EKText.SvString || value == "School" || value == HydrographyTVG.Log20TVG;
        }

        public bool IsTvg40(string value)
        {
            return value == EKText.SpString || value == "Fish" || value == HydrographyTVG.Log40TVG;
        }

        public bool IsTvgTargets(string value)
        {
            return value == EKText.TSString || value == "Targets";
        }

        public bool IsTvgMix(string value)
        {
            return value == EKText.SpAndTSString || value == "TargetMix";
        }

        public bool IsTvgUser(string value)
        {
            return value == EKText.UserTVGString || value == "User";
        }

        /// <summary>
        /// Target scatter types (targets, targets with 40 log) need a target subscription.
        /// </summary>
        public bool IsTvgTargetType(string value)
        {
            return IsTvgTargets(value) || IsTvgMix(value);
        }
    }
}

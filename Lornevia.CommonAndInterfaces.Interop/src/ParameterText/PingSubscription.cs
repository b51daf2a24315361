/*
 * Makes the ping-subscription texts in CommonTexts.PingSubscription available as static string
 * properties. Each getter reads exactly one source field, returns null if it is null and otherwise
 * builds a new managed string from it, so every access allocates and no result is shared between
 * calls. ZoomRangeString, ControllingViewString and ModeEnumValString also exist on other classes
 * in this namespace but read this group's fields. The class a caller names therefore decides which
 * text comes back.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// The getters differ only in line wrapping and all follow the same null-then-copy shape. A
    /// change to that shape has to be repeated in every property to keep them consistent.
    /// </summary>
    public class PingSubscription
    {
        /// <summary>
        /// The three manager texts (this one, SwathManagerString and
        /// TransceiverDataSubscriptionManagerString) come from separate fields. A null in one
        /// leaves the others unaffected.
        /// </summary>
        public static unsafe string SonarProcessingManagerString
        {
            get
            {
                return CommonTexts.PingSubscription.SonarProcessingManagerString == null ? null :
                    new string(CommonTexts.PingSubscription.SonarProcessingManagerString);
            }
        }

        public static unsafe string SwathManagerString
        {
            get
            {
                return CommonTexts.PingSubscription.SwathManagerString == null ? null : new string(CommonTexts.PingSubscription.SwathManagerString);
            }
        }

        /// <summary>
        /// SwathPingString reads its own field and is not derived from SwathManagerString or from
        /// any of the ping-name texts below.
        /// </summary>
        public static unsafe string SwathPingString
        {
            get { return CommonTexts.PingSubscription.SwathPingString == null ? null : new string(CommonTexts.PingSubscription.SwathPingString); }
        }

        /// <summary>
        /// CrossSectionString, DirectionString and the vertical and horizontal section texts are
        /// separate source fields. No getter builds one from another.
        /// </summary>
        public static unsafe string CrossSectionString
        {
            get
            {
                return CommonTexts.PingSubscription.CrossSectionString == null ? null : new string(CommonTexts.PingSubscription.CrossSectionString);
            }
        }

        public static unsafe string DirectionString
        {
            get { return CommonTexts.PingSubscription.DirectionString == null ? null : new string(CommonTexts.PingSubscription.DirectionString); }
        }

        public static unsafe string VerticalSectionString
        {
            get
            {
                return CommonTexts.PingSubscription.VerticalSectionString == null ? null :
                    new string(CommonTexts.PingSubscription.VerticalSectionString);
            }
        }

        public static unsafe string HorizontalSectionString
        {
            get
            {
                return CommonTexts.PingSubscription.HorizontalSectionString == null ? null :
                    new string(CommonTexts.PingSubscription.HorizontalSectionString);
            }
        }

        /// <summary>
        /// VerticalString and HorizontalString are distinct from VerticalSectionString and
        /// HorizontalSectionString. The getters never concatenate texts, so each name maps to
        /// exactly one stored string.
        /// </summary>
        public static unsafe string VerticalString
        {
            get { return CommonTexts.PingSubscription.VerticalString == null ? null : new string(CommonTexts.PingSubscription.VerticalString); }
        }

        public static unsafe string HorizontalString
        {
            get
            {
                return CommonTexts.PingSubscription.HorizontalString == null ? null : new string(CommonTexts.PingSubscription.HorizontalString);
            }
        }

        /// <summary>
        /// ZoomSectionString, VerticalZoomString and HorizontalZoomString are read independently; a
        /// null result for one says nothing about the others.
        /// </summary>
        public static unsafe string ZoomSectionString
        {
            get
            {
                return CommonTexts.PingSubscription.ZoomSectionString == null ? null : new string(CommonTexts.PingSubscription.ZoomSectionString);
            }
        }

        public static unsafe string VerticalZoomString
        {
            get
            {
                return CommonTexts.PingSubscription.VerticalZoomString == null ? null : new string(CommonTexts.PingSubscription.VerticalZoomString);
            }
        }

        public static unsafe string HorizontalZoomString
        {
            get
            {
                return CommonTexts.PingSubscription.HorizontalZoomString == null ? null : new string(CommonTexts.PingSubscription.HorizontalZoomString);
            }
        }

        /// <summary>
        /// PingNameString, FullPingNameString and ShortPingNameString are three independent fields.
        /// The short and full forms are not computed from PingNameString here.
        /// </summary>
        public static unsafe string PingNameString
        {
            get { return CommonTexts.PingSubscription.PingNameString == null ? null : new string(CommonTexts.PingSubscription.PingNameString); }
        }

        public static unsafe string FullPingNameString
        {
            get
            {
                return CommonTexts.PingSubscription.FullPingNameString == null ? null : new string(CommonTexts.PingSubscription.FullPingNameString);
            }
        }

        public static unsafe string ShortPingNameString
        {
            get
            {
                return CommonTexts.PingSubscription.ShortPingNameString == null ? null : new string(CommonTexts.PingSubscription.ShortPingNameString);
            }
        }

        /// <summary>
        /// ParentPingString returns text only; no lookup of another ping takes place in the getter.
        /// </summary>
        public static unsafe string ParentPingString
        {
            get
            {
                return CommonTexts.PingSubscription.ParentPingString == null ? null : new string(CommonTexts.PingSubscription.ParentPingString);
            }
        }

        /// <summary>
        /// LowerSectorTiltString has its own source field, separate from TiltAngleString and
        /// RequestedTiltString further down.
        /// </summary>
        public static unsafe string LowerSectorTiltString
        {
            get
            {
                return CommonTexts.PingSubscription.LowerSectorTiltString == null ? null :
                    new string(CommonTexts.PingSubscription.LowerSectorTiltString);
            }
        }

        public static unsafe string TransceiverDataSubscriptionManagerString
        {
            get
            {
                // The constructor argument is split across lines but is the same field that was
                // null-checked just before.
                return CommonTexts.PingSubscription.TransceiverDataSubscriptionManagerString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.
                            TransceiverDataSubscriptionManagerString);
            }
        }

        /// <summary>
        /// TransceiverSettingsString and TransceiverSpecificationString read different fields, even
        /// though their names share a prefix.
        /// </summary>
        public static unsafe string TransceiverSettingsString
        {
            get
            {
                return CommonTexts.PingSubscription.TransceiverSettingsString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.TransceiverSettingsString);
            }
        }

        public static unsafe string TransceiverSpecificationString
        {
            get
            {
                return CommonTexts.PingSubscription.TransceiverSpecificationString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.TransceiverSpecificationString
                        );
            }
        }

        /// <summary>
        /// SubscriptionCookieString and SubscriptionNameString are both returned as text, whatever
        /// kind of value they name.
        /// </summary>
        public static unsafe string SubscriptionCookieString
        {
            get
            {
                return CommonTexts.PingSubscription.SubscriptionCookieString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.SubscriptionCookieString);
            }
        }

        public static unsafe string SubscriptionNameString
        {
            get
            {
                return CommonTexts.PingSubscription.SubscriptionNameString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.SubscriptionNameString);
            }
        }

        /// <summary>
        /// CurrentRealRangeString and RealRangeString are distinct fields, and no relation between
        /// them is enforced or computed here.
        /// </summary>
        public static unsafe string CurrentRealRangeString
        {
            get
            {
                return CommonTexts.PingSubscription.CurrentRealRangeString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.CurrentRealRangeString);
            }
        }

        public static unsafe string RealRangeString
        {
            get { return CommonTexts.PingSubscription.RealRangeString == null ? null : new string(CommonTexts.PingSubscription.RealRangeString); }
        }

        /// <summary>
        /// RangeDoubleString and RangeStartDoubleString hand back strings. No numeric conversion
        /// happens in these getters, whatever their names suggest.
        /// </summary>
        public static unsafe string RangeDoubleString
        {
            get
            {
                return CommonTexts.PingSubscription.RangeDoubleString == null ? null : new string(CommonTexts.PingSubscription.RangeDoubleString);
            }
        }

        public static unsafe string RangeStartDoubleString
        {
            get
            {
                return CommonTexts.PingSubscription.RangeStartDoubleString == null ? null :
                    new string(CommonTexts.PingSubscription.RangeStartDoubleString
                        );
            }
        }

        /// <summary>
        /// SamplesInPingString is separate from SamplesInScanString and MaxSamplesPerRangeString;
        /// each reads its own field.
        /// </summary>
        public static unsafe string SamplesInPingString
        {
            get
            {
                return CommonTexts.PingSubscription.SamplesInPingString == null ? null : new string(CommonTexts.PingSubscription.SamplesInPingString);
            }
        }

        /// <summary>
        /// TransceiverRangeString is independent of the real-range texts above; a null in one does
        /// not make the others null.
        /// </summary>
        public static unsafe string TransceiverRangeString
        {
            get
            {
                return CommonTexts.PingSubscription.TransceiverRangeString == null ? null :
                    new string(CommonTexts.PingSubscription.TransceiverRangeString);
            }
        }

        /// <summary>
        /// EndOfPingString and PingStartString are returned as texts only, with no ordering or
        /// timing logic attached.
        /// </summary>
        public static unsafe string EndOfPingString
        {
            get
            {
                return CommonTexts.PingSubscription.EndOfPingString == null ? null : new string(CommonTexts.PingSubscription.EndOfPingString);
            }
        }

        public static unsafe string PingStartString
        {
            get
            {
                return CommonTexts.PingSubscription.PingStartString == null ? null : new string(CommonTexts.PingSubscription.PingStartString);
            }
        }

        /// <summary>
        /// TiltAngleString and RequestedTiltString read separate fields, so the two texts can
        /// differ or be null independently.
        /// </summary>
        public static unsafe string TiltAngleString
        {
            get { return CommonTexts.PingSubscription.TiltAngleString == null ? null : new string(CommonTexts.PingSubscription.TiltAngleString); }
        }

        public static unsafe string RequestedTiltString
        {
            get
            {
                return CommonTexts.PingSubscription.RequestedTiltString == null ? null : new string(CommonTexts.PingSubscription.RequestedTiltString);
            }
        }

        public static unsafe string AudioTrainString
        {
            get
            {
                return CommonTexts.PingSubscription.AudioTrainString == null ? null : new string(CommonTexts.PingSubscription.AudioTrainString);
            }
        }

        /// <summary>
        /// BearingAngleString and RequestedBearingString form a second such pair, again with no
        /// link in the code between the two fields.
        /// </summary>
        public static unsafe string BearingAngleString
        {
            get
            {
                return CommonTexts.PingSubscription.BearingAngleString == null ? null : new string(CommonTexts.PingSubscription.BearingAngleString);
            }
        }

        public static unsafe string RequestedBearingString
        {
            get
            {
                return CommonTexts.PingSubscription.RequestedBearingString == null ? null :
                    new string(CommonTexts.PingSubscription.RequestedBearingString
                        );
            }
        }

        public static unsafe string AlignmentString
        {
            get
            {
                return CommonTexts.PingSubscription.AlignmentString == null ? null : new string(CommonTexts.PingSubscription.AlignmentString);
            }
        }

        /// <summary>
        /// SectorSizeString and SectorNumberString are independent texts; neither getter validates
        /// or combines them.
        /// </summary>
        public static unsafe string SectorSizeString
        {
            get
            {
                return CommonTexts.PingSubscription.SectorSizeString == null ? null : new string(CommonTexts.PingSubscription.SectorSizeString);
            }
        }

        /// <summary>
        /// LowerLimitString and UpperLimitString are not checked against each other. They are
        /// returned exactly as their fields hold them.
        /// </summary>
        public static unsafe string LowerLimitString
        {
            get
            {
                return CommonTexts.PingSubscription.LowerLimitString == null ? null : new string(CommonTexts.PingSubscription.LowerLimitString);
            }
        }

        public static unsafe string UpperLimitString
        {
            get
            {
                return CommonTexts.PingSubscription.UpperLimitString == null ? null : new string(CommonTexts.PingSubscription.UpperLimitString);
            }
        }

        public static unsafe string SectorNumberString
        {
            get
            {
                return CommonTexts.PingSubscription.SectorNumberString == null ? null : new string(CommonTexts.PingSubscription.SectorNumberString);
            }
        }

        /// <summary>
        /// MaxPixelsString returns text; any limit it names is not applied in this class.
        /// </summary>
        public static unsafe string MaxPixelsString
        {
            get
            {
                return CommonTexts.PingSubscription.MaxPixelsString == null ? null : new string(CommonTexts.PingSubscription.MaxPixelsString);
            }
        }

        public static unsafe string MaxSamplesPerRangeString
        {
            get
            {
                return CommonTexts.PingSubscription.MaxSamplesPerRangeString == null ? null :
                    new string(
                        CommonTexts.PingSubscription.MaxSamplesPerRangeString);
            }
        }

        public static unsafe string SamplesInScanString
        {
            get
            {
                return CommonTexts.PingSubscription.SamplesInScanString == null ? null : new string(CommonTexts.PingSubscription.SamplesInScanString);
            }
        }

        public static unsafe string NumberOfBeamsString
        {
            get
            {
                return CommonTexts.PingSubscription.NumberOfBeamsString == null ? null : new string(CommonTexts.PingSubscription.NumberOfBeamsString);
            }
        }

        /// <summary>
        /// TypeNameString is a plain text field of this group and is unrelated to
        /// ParamAttributes.Type.
        /// </summary>
        public static unsafe string TypeNameString
        {
            get { return CommonTexts.PingSubscription.TypeNameString == null ? null : new string(CommonTexts.PingSubscription.TypeNameString); }
        }

        /// <summary>
        /// AutoBearingString and AutoTiltString read their own fields, apart from the bearing and
        /// tilt texts above.
        /// </summary>
        public static unsafe string AutoBearingString
        {
            get
            {
                return CommonTexts.PingSubscription.AutoBearingString == null ? null : new string(CommonTexts.PingSubscription.AutoBearingString);
            }
        }

        public static unsafe string AutoTiltString
        {
            get { return CommonTexts.PingSubscription.AutoTiltString == null ? null : new string(CommonTexts.PingSubscription.AutoTiltString); }
        }

        /// <summary>
        /// PowerLevelString and PulseFormString are independent texts; nothing here converts them
        /// to levels or forms.
        /// </summary>
        public static unsafe string PowerLevelString
        {
            get
            {
                return CommonTexts.PingSubscription.PowerLevelString == null ? null : new string(CommonTexts.PingSubscription.PowerLevelString);
            }
        }

        public static unsafe string PulseFormString
        {
            get { return CommonTexts.PingSubscription.PulseFormString == null ? null : new string(CommonTexts.PingSubscription.PulseFormString); }
        }

        /// <summary>
        /// The gain texts (AmpGainString through Log40GainString) are five separate fields, each
        /// null-checked and copied on its own.
        /// </summary>
        public static unsafe string AmpGainString
        {
            get { return CommonTexts.PingSubscription.AmpGainString == null ? null : new string(CommonTexts.PingSubscription.AmpGainString); }
        }

        public static unsafe string DispGainString
        {
            get
            {
                return CommonTexts.PingSubscription.DispGainString == null ? null : new string(CommonTexts.PingSubscription.DispGainString);
            }
        }

        public static unsafe string PowerGainString
        {
            get
            {
                return CommonTexts.PingSubscription.PowerGainString == null ? null : new string(CommonTexts.PingSubscription.PowerGainString);
            }
        }

        public static unsafe string Log20GainString
        {
            get
            {
                return CommonTexts.PingSubscription.Log20GainString == null ? null : new string(CommonTexts.PingSubscription.Log20GainString);
            }
        }

        public static unsafe string Log40GainString
        {
            get
            {
                return CommonTexts.PingSubscription.Log40GainString == null ? null : new string(CommonTexts.PingSubscription.Log40GainString);
            }
        }

        /// <summary>
        /// PPFilterString and PPWinsonString follow the same shape and read adjacent fields of the
        /// group.
        /// </summary>
        public static unsafe string PPFilterString
        {
            get { return CommonTexts.PingSubscription.PPFilterString == null ? null : new string(CommonTexts.PingSubscription.PPFilterString); }
        }

        public static unsafe string PPWinsonString
        {
            get
            {
                return CommonTexts.PingSubscription.PPWinsonString == null ? null : new string(CommonTexts.PingSubscription.PPWinsonString);
            }
        }

        /// <summary>
        /// ZoomBearingStartString and ZoomBearingStopString are separate; neither getter checks
        /// that start and stop form a valid pair.
        /// </summary>
        public static unsafe string ZoomBearingStartString
        {
            get
            {
                return CommonTexts.PingSubscription.ZoomBearingStartString == null ? null :
                    new string(CommonTexts.PingSubscription.ZoomBearingStartString);
            }
        }

        public static unsafe string ZoomBearingStopString
        {
            get
            {
                return CommonTexts.PingSubscription.ZoomBearingStopString == null ? null :
                    new string(CommonTexts.PingSubscription.ZoomBearingStopString
                        );
            }
        }

        public static unsafe string ZoomStartString
        {
            get
            {
                return CommonTexts.PingSubscription.ZoomStartString == null ? null : new string(CommonTexts.PingSubscription.ZoomStartString);
            }
        }

        /// <summary>
        /// This reads CommonTexts.PingSubscription.ZoomRangeString, not the Echogram field of the
        /// same name, so the two properties can return different texts.
        /// </summary>
        public static unsafe string ZoomRangeString
        {
            get { return CommonTexts.PingSubscription.ZoomRangeString == null ? null : new string(CommonTexts.PingSubscription.ZoomRangeString); }
        }

        /// <summary>
        /// ControllingViewString here and ScreenManagement.ControllingViewString read different
        /// groups and are not kept in step by this code.
        /// </summary>
        public static unsafe string ControllingViewString
        {
            get
            {
                return CommonTexts.PingSubscription.ControllingViewString == null ? null : new string(CommonTexts.PingSubscription.ControllingViewString
                    );
            }
        }

        /// <summary>
        /// ModeEnumValString returns text. No enum value is produced, and it is separate from
        /// ScreenManagement.ModeEnumValString.
        /// </summary>
        public static unsafe string ModeEnumValString
        {
            get
            {
                return CommonTexts.PingSubscription.ModeEnumValString == null ? null : new string(CommonTexts.PingSubscription.ModeEnumValString);
            }
        }

        /// <summary>
        /// TiltCorrectionString is the last text of the group and, like the rest, is re-read from
        /// its field on every access.
        /// </summary>
        public static unsafe string TiltCorrectionString
        {
            get
            {
                return CommonTexts.PingSubscription.TiltCorrectionString == null ? null :
                    new string(CommonTexts.PingSubscription.TiltCorrectionString);
            }
        }
    }
}

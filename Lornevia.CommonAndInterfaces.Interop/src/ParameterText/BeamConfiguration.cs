/*
 * Exposes text stored in native memory as managed strings. Each static getter reads one pointer
 * field of Module1 and returns null when that pointer is null. Otherwise it builds a new string
 * from the characters up to the first zero terminator. The class keeps no state of its own: all of
 * it lives in the Module1 fields, which are read again on every get. Each call therefore returns a
 * fresh copy of whatever is stored at that moment, and callers must be ready for null.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    /// <summary>
    /// Holds only static members, so an instance of this class carries no state; every property is
    /// reached through the type name.
    /// </summary>
    public class BeamConfiguration
    {
        /// <summary>
        /// The unsafe modifier is what lets the getter dereference Module1.bwy as a pointer; the
        /// project must be built with unsafe code enabled for these getters to compile.
        /// </summary>
        public static unsafe string AllSplitBeamsString
        {
            get
            {
                // Worked case: if Module1.bwy points at the characters 'a', 'b', 0, the result is
                // "ab"; if it points straight at a 0, the result is an empty string, not null, so
                // null here means only that the pointer itself is null.
                return ((Module1.bwy != null) ? new string(Module1.bwy) : null);
            }
        }

        /// <summary>
        /// No length is passed to the string constructor, so the copy runs until the first zero;
        /// the memory behind Module1.bwt must hold that terminator for the result to end where
        /// intended.
        /// </summary>
        public static unsafe string BandwidthTxString
        {
            get
            {
                return ((Module1.bwt != null) ? new string(Module1.bwt) : null);
            }
        }

        /// <summary>
        /// The Rx and Tx delay texts come from unrelated fields (bwr and bud), so one can be null
        /// while the other holds text; each result has to be checked on its own.
        /// </summary>
        public static unsafe string BeamDelayRxString
        {
            get
            {
                return ((Module1.bwr != null) ? new string(Module1.bwr) : null);
            }
        }

        public static unsafe string BeamDelayTxString
        {
            get
            {
                return ((Module1.bud != null) ? new string(Module1.bud) : null);
            }
        }

        public static unsafe string BeamDistributionString
        {
            get
            {
                return ((Module1.bxf != null) ? new string(Module1.bxf) : null);
            }
        }

        /// <summary>
        /// The fan, split-beam and reference-beam pattern getters below come in X and Y pairs, and
        /// every X and every Y reads its own Module1 field; nothing in the getters ties the two
        /// halves of a pair together.
        /// </summary>
        public static unsafe string BeamPatternFanBeamXString
        {
            get
            {
                // Each get allocates a new string, so two reads of this property compare equal by
                // content with == but are separate objects; keep the returned value if it is
                // needed more than once.
                return ((Module1.bwd != null) ? new string(Module1.bwd) : null);
            }
        }

        public static unsafe string BeamPatternFanBeamYString
        {
            get
            {
                return ((Module1.bym != null) ? new string(Module1.bym) : null);
            }
        }

        public static unsafe string BeamPatternFanSplitBeamXString
        {
            get
            {
                return ((Module1.bxz != null) ? new string(Module1.bxz) : null);
            }
        }

        public static unsafe string BeamPatternFanSplitBeamYString
        {
            get
            {
                return ((Module1.byn != null) ? new string(Module1.byn) : null);
            }
        }

        /// <summary>
        /// The RefA and RefB groups mirror the Fan group in shape, but the field names do not
        /// follow the property names (RefA X reads bwa, RefB X reads bwj), so changing a mapping
        /// means editing the one getter concerned.
        /// </summary>
        public static unsafe string BeamPatternRefABeamXString
        {
            get
            {
                return ((Module1.bwa != null) ? new string(Module1.bwa) : null);
            }
        }

        public static unsafe string BeamPatternRefABeamYString
        {
            get
            {
                return ((Module1.byo != null) ? new string(Module1.byo) : null);
            }
        }

        public static unsafe string BeamPatternRefASplitBeamXString
        {
            get
            {
                return ((Module1.bys != null) ? new string(Module1.bys) : null);
            }
        }

        public static unsafe string BeamPatternRefASplitBeamYString
        {
            get
            {
                return ((Module1.byr != null) ? new string(Module1.byr) : null);
            }
        }

        public static unsafe string BeamPatternRefBBeamXString
        {
            get
            {
                return ((Module1.bwj != null) ? new string(Module1.bwj) : null);
            }
        }

        public static unsafe string BeamPatternRefBBeamYString
        {
            get
            {
                return ((Module1.byk != null) ? new string(Module1.byk) : null);
            }
        }

        public static unsafe string BeamPatternRefBSplitBeamXString
        {
            get
            {
                return ((Module1.bur != null) ? new string(Module1.bur) : null);
            }
        }

        public static unsafe string BeamPatternRefBSplitBeamYString
        {
            get
            {
                return ((Module1.bux != null) ? new string(Module1.bux) : null);
            }
        }

        /// <summary>
        /// BeamSpacingLin, BeamSpacingMode and BeamSpacingOpt read bvb, bxm and bya; the getters do
        /// no validation or trimming, so the text arrives exactly as stored up to its terminator.
        /// </summary>
        public static unsafe string BeamSpacingLinString
        {
            get
            {
                return ((Module1.bvb != null) ? new string(Module1.bvb) : null);
            }
        }

        public static unsafe string BeamSpacingModeString
        {
            get
            {
                return ((Module1.bxm != null) ? new string(Module1.bxm) : null);
            }
        }

        public static unsafe string BeamSpacingOptString
        {
            get
            {
                return ((Module1.bya != null) ? new string(Module1.bya) : null);
            }
        }

        /// <summary>
        /// The copy is taken at the moment of the get: later writes to the memory at Module1.bvo do
        /// not alter a string already returned, but they do show up on the next get.
        /// </summary>
        public static unsafe string BeamStartPhaseTxString
        {
            get
            {
                return ((Module1.bvo != null) ? new string(Module1.bvo) : null);
            }
        }

        public static unsafe string BeamTxAmplFactorString
        {
            get
            {
                return ((Module1.buh != null) ? new string(Module1.buh) : null);
            }
        }

        /// <summary>
        /// The Arr in the name does not change the result type: like every getter here it returns
        /// one string, with no splitting into elements.
        /// </summary>
        public static unsafe string BeamTxAmplitudeArrString
        {
            get
            {
                return ((Module1.buo != null) ? new string(Module1.buo) : null);
            }
        }

        public static unsafe string BeamTxGroupSizeString
        {
            get
            {
                return ((Module1.bwf != null) ? new string(Module1.bwf) : null);
            }
        }

        public static unsafe string BeamTxOrderString
        {
            get
            {
                return ((Module1.bxe != null) ? new string(Module1.bxe) : null);
            }
        }

        public static unsafe string BeamTxPhaseConfigurationString
        {
            get
            {
                return ((Module1.bxj != null) ? new string(Module1.bxj) : null);
            }
        }

        /// <summary>
        /// The lowercase start of beamyCentreAngleArrString is part of the public name, so callers
        /// must use it exactly as written; renaming it changes the public surface of this class.
        /// </summary>
        public static unsafe string beamyCentreAngleArrString
        {
            get
            {
                return ((Module1.buf != null) ? new string(Module1.buf) : null);
            }
        }

        /// <summary>
        /// The calibration getters from here on use the same null-guarded copy but share no fields
        /// with BeamConfiguration_CalibrationData, which reads awn to awq instead.
        /// </summary>
        public static unsafe string CalibratedString
        {
            get
            {
                return ((Module1.bxb != null) ? new string(Module1.bxb) : null);
            }
        }

        public static unsafe string CalibrationDeleteString
        {
            get
            {
                return ((Module1.bxp != null) ? new string(Module1.bxp) : null);
            }
        }

        /// <summary>
        /// CalibrationNameParameter, CalibrationNameSelected and CalibrationNames read bwc, bvr and
        /// bxl respectively; a null from one says nothing about the others.
        /// </summary>
        public static unsafe string CalibrationNameParameterString
        {
            get
            {
                return ((Module1.bwc != null) ? new string(Module1.bwc) : null);
            }
        }

        public static unsafe string CalibrationNameSelectedString
        {
            get
            {
                return ((Module1.bvr != null) ? new string(Module1.bvr) : null);
            }
        }

        public static unsafe string CalibrationNamesString
        {
            get
            {
                return ((Module1.bxl != null) ? new string(Module1.bxl) : null);
            }
        }

        public static unsafe string CalibrationNewString
        {
            get
            {
                return ((Module1.bvp != null) ? new string(Module1.bvp) : null);
            }
        }

        public static unsafe string CalibrationNominalPerformanceString
        {
            get
            {
                return ((Module1.bwe != null) ? new string(Module1.bwe) : null);
            }
        }

        public static unsafe string CalibrationString
        {
            get
            {
                return ((Module1.buy != null) ? new string(Module1.buy) : null);
            }
        }

        /// <summary>
        /// The description and recalculate texts are read from bvt and but; a null pointer yields
        /// null without the string constructor being called at all.
        /// </summary>
        public static unsafe string ConfigurationDescriptionString
        {
            get
            {
                return ((Module1.bvt != null) ? new string(Module1.bvt) : null);
            }
        }

        public static unsafe string ConfigurationRecalculateString
        {
            get
            {
                return ((Module1.but != null) ? new string(Module1.but) : null);
            }
        }

        /// <summary>
        /// DelayTx and DurationTx are separate from BeamDelayTx; each reads its own field (byq, bvu
        /// and bud), so their results are not linked.
        /// </summary>
        public static unsafe string DelayTxString
        {
            get
            {
                return ((Module1.byq != null) ? new string(Module1.byq) : null);
            }
        }

        public static unsafe string DurationTxString
        {
            get
            {
                return ((Module1.bvu != null) ? new string(Module1.bvu) : null);
            }
        }

        /// <summary>
        /// Properties ending in Text rather than String are obtained in exactly the same way; the
        /// suffix makes no difference to how the value is produced.
        /// </summary>
        public static unsafe string FreqBeamLinearText
        {
            get
            {
                return ((Module1.bve != null) ? new string(Module1.bve) : null);
            }
        }

        public static unsafe string FreqBeamManualText
        {
            get
            {
                return ((Module1.byp != null) ? new string(Module1.byp) : null);
            }
        }

        public static unsafe string FreqBeamOptimizedText
        {
            get
            {
                return ((Module1.bvn != null) ? new string(Module1.bvn) : null);
            }
        }

        /// <summary>
        /// FreqSpaceInvVShape and FreqSpaceVShape read bws and buj; because every get returns a
        /// fresh copy, any comparison with FrequencySpaceShapeString has to be by content, not by
        /// reference.
        /// </summary>
        public static unsafe string FreqSpaceInvVShapeText
        {
            get
            {
                return ((Module1.bws != null) ? new string(Module1.bws) : null);
            }
        }

        public static unsafe string FreqSpaceVShapeText
        {
            get
            {
                return ((Module1.buj != null) ? new string(Module1.buj) : null);
            }
        }

        public static unsafe string FrequencyBeamSpacingString
        {
            get
            {
                return ((Module1.btz != null) ? new string(Module1.btz) : null);
            }
        }

        /// <summary>
        /// The lower and upper frequency texts come from bwv and bva; the getters neither order
        /// them nor check one against the other.
        /// </summary>
        public static unsafe string FrequencyLowerString
        {
            get
            {
                return ((Module1.bwv != null) ? new string(Module1.bwv) : null);
            }
        }

        public static unsafe string FrequencyRxString
        {
            get
            {
                return ((Module1.byg != null) ? new string(Module1.byg) : null);
            }
        }

        public static unsafe string FrequencySpaceShapeString
        {
            get
            {
                return ((Module1.bua != null) ? new string(Module1.bua) : null);
            }
        }

        public static unsafe string FrequencyTxString
        {
            get
            {
                return ((Module1.bwo != null) ? new string(Module1.bwo) : null);
            }
        }

        public static unsafe string FrequencyUpperString
        {
            get
            {
                return ((Module1.bva != null) ? new string(Module1.bva) : null);
            }
        }

        /// <summary>
        /// The first and last active beam and sector getters read btx, bwb, bvx and bwu; each
        /// first/last pair is independent, so one half may be null while its partner is not.
        /// </summary>
        public static unsafe string FirstActiveBeamInSectorString
        {
            get
            {
                return ((Module1.bwb != null) ? new string(Module1.bwb) : null);
            }
        }

        public static unsafe string FirstActiveSectorString
        {
            get
            {
                return ((Module1.btx != null) ? new string(Module1.btx) : null);
            }
        }

        public static unsafe string FourierCoefficientFactorString
        {
            get
            {
                return ((Module1.buv != null) ? new string(Module1.buv) : null);
            }
        }

        public static unsafe string LastActiveBeamInSectorString
        {
            get
            {
                return ((Module1.bvx != null) ? new string(Module1.bvx) : null);
            }
        }

        public static unsafe string LastActiveSectorString
        {
            get
            {
                return ((Module1.bwu != null) ? new string(Module1.bwu) : null);
            }
        }

        /// <summary>
        /// The max and actual Rx bandwidth texts read buw and bxq; both are copied as text only,
        /// with no numeric parsing in the getter.
        /// </summary>
        public static unsafe string MaxBeamBandWidthRxString
        {
            get
            {
                return ((Module1.buw != null) ? new string(Module1.buw) : null);
            }
        }

        public static unsafe string ActualBeamBandWidthRxString
        {
            get
            {
                return ((Module1.bxq != null) ? new string(Module1.bxq) : null);
            }
        }

        /// <summary>
        /// The Msr group repeats the Fan, RefA and RefB X/Y layout of the BeamPattern group, but it
        /// reads a different set of Module1 fields, so a BeamPattern getter and an Msr getter with
        /// the same suffix do not read the same field.
        /// </summary>
        public static unsafe string MsrFanBeamXString
        {
            get
            {
                return ((Module1.byc != null) ? new string(Module1.byc) : null);
            }
        }

        public static unsafe string MsrFanBeamYString
        {
            get
            {
                return ((Module1.bum != null) ? new string(Module1.bum) : null);
            }
        }

        public static unsafe string MsrFanSplitBeamXString
        {
            get
            {
                return ((Module1.bue != null) ? new string(Module1.bue) : null);
            }
        }

        public static unsafe string MsrFanSplitBeamYString
        {
            get
            {
                return ((Module1.bvz != null) ? new string(Module1.bvz) : null);
            }
        }

        public static unsafe string MsrRefABeamXString
        {
            get
            {
                return ((Module1.bwl != null) ? new string(Module1.bwl) : null);
            }
        }

        public static unsafe string MsrRefABeamYString
        {
            get
            {
                return ((Module1.bwi != null) ? new string(Module1.bwi) : null);
            }
        }

        public static unsafe string MsrRefASplitBeamXString
        {
            get
            {
                return ((Module1.bvy != null) ? new string(Module1.bvy) : null);
            }
        }

        public static unsafe string MsrRefASplitBeamYString
        {
            get
            {
                return ((Module1.bvs != null) ? new string(Module1.bvs) : null);
            }
        }

        public static unsafe string MsrRefBBeamXString
        {
            get
            {
                return ((Module1.bxs != null) ? new string(Module1.bxs) : null);
            }
        }

        public static unsafe string MsrRefBBeamYString
        {
            get
            {
                return ((Module1.bvl != null) ? new string(Module1.bvl) : null);
            }
        }

        public static unsafe string MsrRefBSplitBeamXString
        {
            get
            {
                return ((Module1.bwk != null) ? new string(Module1.bwk) : null);
            }
        }

        public static unsafe string MsrRefBSplitBeamYString
        {
            get
            {
                return ((Module1.byl != null) ? new string(Module1.byl) : null);
            }
        }

        /// <summary>
        /// The NoOf getters return the stored text, not a count; any number they hold must be
        /// parsed by the caller, and a null result has to be handled before parsing.
        /// </summary>
        public static unsafe string NoOfBeamsInFanString
        {
            get
            {
                return ((Module1.bvc != null) ? new string(Module1.bvc) : null);
            }
        }

        public static unsafe string NoOfBeamsRxString
        {
            get
            {
                return ((Module1.bwg != null) ? new string(Module1.bwg) : null);
            }
        }

        public static unsafe string NoOfBeamsTxString
        {
            get
            {
                return ((Module1.bvq != null) ? new string(Module1.bvq) : null);
            }
        }

        public static unsafe string NoOfBeamWeightSetsString
        {
            get
            {
                return ((Module1.bly != null) ? new string(Module1.bly) : null);
            }
        }

        public static unsafe string NoOfFansString
        {
            get
            {
                return ((Module1.bxy != null) ? new string(Module1.bxy) : null);
            }
        }

        public static unsafe string NoOfFourierCoefficientsString
        {
            get
            {
                return ((Module1.bxg != null) ? new string(Module1.bxg) : null);
            }
        }

        public static unsafe string NoOfSplitBeamsInFanString
        {
            get
            {
                return ((Module1.bul != null) ? new string(Module1.bul) : null);
            }
        }

        /// <summary>
        /// NoOfSplitBeamsString reads ayx, an a-prefixed field among mostly b-prefixed neighbours;
        /// the null guard and copy are the same as everywhere else.
        /// </summary>
        public static unsafe string NoOfSplitBeamsString
        {
            get
            {
                return ((Module1.ayx != null) ? new string(Module1.ayx) : null);
            }
        }

        public static unsafe string NoOfSplitBeamWeightSetsString
        {
            get
            {
                return ((Module1.bxr != null) ? new string(Module1.bxr) : null);
            }
        }

        /// <summary>
        /// The opening getters cover fan, Rx and Tx in X/Y pairs, over bui, bwx, buq, bvf, bxd and
        /// bxn.
        /// </summary>
        public static unsafe string OpeningFanCbXString
        {
            get
            {
                return ((Module1.bui != null) ? new string(Module1.bui) : null);
            }
        }

        public static unsafe string OpeningFanCbYString
        {
            get
            {
                return ((Module1.bwx != null) ? new string(Module1.bwx) : null);
            }
        }

        public static unsafe string OpeningRxXString
        {
            get
            {
                return ((Module1.buq != null) ? new string(Module1.buq) : null);
            }
        }

        public static unsafe string OpeningRxYString
        {
            get
            {
                return ((Module1.bvf != null) ? new string(Module1.bvf) : null);
            }
        }

        public static unsafe string OpeningTxXString
        {
            get
            {
                return ((Module1.bxd != null) ? new string(Module1.bxd) : null);
            }
        }

        public static unsafe string OpeningTxYString
        {
            get
            {
                return ((Module1.bxn != null) ? new string(Module1.bxn) : null);
            }
        }

        /// <summary>
        /// OperatorMessageString copies whatever is stored at bup on each get; if that memory is
        /// rewritten between gets, successive results differ.
        /// </summary>
        public static unsafe string OperatorMessageString
        {
            get
            {
                return ((Module1.bup != null) ? new string(Module1.bup) : null);
            }
        }

        public static unsafe string PDStepString
        {
            get
            {
                return ((Module1.byu != null) ? new string(Module1.byu) : null);
            }
        }

        /// <summary>
        /// PulseDurationArray and PulseDuration read bwz and bmp; the array form is still returned
        /// as a single string.
        /// </summary>
        public static unsafe string PulseDurationArrayString
        {
            get
            {
                return ((Module1.bwz != null) ? new string(Module1.bwz) : null);
            }
        }

        public static unsafe string PulseDurationString
        {
            get
            {
                return ((Module1.bmp != null) ? new string(Module1.bmp) : null);
            }
        }

        public static unsafe string PulseFormArrayString
        {
            get
            {
                return ((Module1.bty != null) ? new string(Module1.bty) : null);
            }
        }

        /// <summary>
        /// The PulseForm CW, HFM and LFM texts read buc, bvg and buu, while PulseFormString reads
        /// aun; all four are copied the same way.
        /// </summary>
        public static unsafe string PulseFormCWText
        {
            get
            {
                return ((Module1.buc != null) ? new string(Module1.buc) : null);
            }
        }

        public static unsafe string PulseFormHFMText
        {
            get
            {
                return ((Module1.bvg != null) ? new string(Module1.bvg) : null);
            }
        }

        public static unsafe string PulseFormLFMText
        {
            get
            {
                return ((Module1.buu != null) ? new string(Module1.buu) : null);
            }
        }

        public static unsafe string PulseFormString
        {
            get
            {
                return ((Module1.aun != null) ? new string(Module1.aun) : null);
            }
        }

        /// <summary>
        /// RefBeamANameText reads byi and RefBeamBNameText reads bwh; neither reads the fields
        /// behind BeamConfiguration_ReferenceBeam (boo to bos).
        /// </summary>
        public static unsafe string RefBeamANameText
        {
            get
            {
                return ((Module1.byi != null) ? new string(Module1.byi) : null);
            }
        }

        public static unsafe string RefBeamBNameText
        {
            get
            {
                return ((Module1.bwh != null) ? new string(Module1.bwh) : null);
            }
        }

        public static unsafe string RefBeamsInSeparateTxGroupsString
        {
            get
            {
                return ((Module1.bug != null) ? new string(Module1.bug) : null);
            }
        }

        /// <summary>
        /// RxBeamDecimationFactorString reads ayr, another a-prefixed field; its null guard and
        /// copy do not differ from the rest.
        /// </summary>
        public static unsafe string RxBeamDecimationFactorString
        {
            get
            {
                return ((Module1.ayr != null) ? new string(Module1.ayr) : null);
            }
        }

        public static unsafe string SectorShapeString
        {
            get
            {
                return ((Module1.bwm != null) ? new string(Module1.bwm) : null);
            }
        }

        public static unsafe string SplitBeamIndexString
        {
            get
            {
                return ((Module1.axz != null) ? new string(Module1.axz) : null);
            }
        }

        public static unsafe string Sv4WeightCalculationString
        {
            get
            {
                return ((Module1.bus != null) ? new string(Module1.bus) : null);
            }
        }

        /// <summary>
        /// The steering getters read fan X/Y (bxa, bvm), Rx X/Y (byb, bxt), split-beam fan Y (buz)
        /// and Tx X/Y (byd, bye); SteeringSbFan has only a Y getter.
        /// </summary>
        public static unsafe string SteeringFanXString
        {
            get
            {
                return ((Module1.bxa != null) ? new string(Module1.bxa) : null);
            }
        }

        public static unsafe string SteeringFanYString
        {
            get
            {
                return ((Module1.bvm != null) ? new string(Module1.bvm) : null);
            }
        }

        public static unsafe string SteeringRxXString
        {
            get
            {
                return ((Module1.byb != null) ? new string(Module1.byb) : null);
            }
        }

        public static unsafe string SteeringRxYString
        {
            get
            {
                return ((Module1.bxt != null) ? new string(Module1.bxt) : null);
            }
        }

        public static unsafe string SteeringSbFanYString
        {
            get
            {
                return ((Module1.buz != null) ? new string(Module1.buz) : null);
            }
        }

        public static unsafe string SteeringTxXString
        {
            get
            {
                return ((Module1.byd != null) ? new string(Module1.byd) : null);
            }
        }

        public static unsafe string SteeringTxYString
        {
            get
            {
                return ((Module1.bye != null) ? new string(Module1.bye) : null);
            }
        }

        /// <summary>
        /// SweepString reads bmn; a zero first character gives an empty string, not null.
        /// </summary>
        public static unsafe string SweepString
        {
            get
            {
                return ((Module1.bmn != null) ? new string(Module1.bmn) : null);
            }
        }

        /// <summary>
        /// Tx beam width and Tx focus each have an array form and a single form per axis: the
        /// widths read bxo, bxi, btv and btu, and the focus getters read bxx, buk, byh and bub.
        /// </summary>
        public static unsafe string TxBeamWidthArrayXString
        {
            get
            {
                return ((Module1.bxo != null) ? new string(Module1.bxo) : null);
            }
        }

        public static unsafe string TxBeamWidthArrayYString
        {
            get
            {
                return ((Module1.bxi != null) ? new string(Module1.bxi) : null);
            }
        }

        public static unsafe string TxBeamWidthxString
        {
            get
            {
                return ((Module1.btv != null) ? new string(Module1.btv) : null);
            }
        }

        public static unsafe string TxBeamWidthyString
        {
            get
            {
                return ((Module1.btu != null) ? new string(Module1.btu) : null);
            }
        }

        public static unsafe string TxFocusArrayXString
        {
            get
            {
                return ((Module1.bxx != null) ? new string(Module1.bxx) : null);
            }
        }

        public static unsafe string TxFocusArrayYString
        {
            get
            {
                return ((Module1.buk != null) ? new string(Module1.buk) : null);
            }
        }

        public static unsafe string TxFocusxString
        {
            get
            {
                return ((Module1.byh != null) ? new string(Module1.byh) : null);
            }
        }

        public static unsafe string TxFocusyString
        {
            get
            {
                return ((Module1.bub != null) ? new string(Module1.bub) : null);
            }
        }

        /// <summary>
        /// The TxOrder Text getters (byt, bwq, bww) are separate from BeamTxOrderString (bxe);
        /// nothing in the getters relates them to each other.
        /// </summary>
        public static unsafe string TxOrderByNoText
        {
            get
            {
                return ((Module1.byt != null) ? new string(Module1.byt) : null);
            }
        }

        public static unsafe string TxOrderDecSteerText
        {
            get
            {
                return ((Module1.bwq != null) ? new string(Module1.bwq) : null);
            }
        }

        public static unsafe string TxOrderIncSteerText
        {
            get
            {
                return ((Module1.bww != null) ? new string(Module1.bww) : null);
            }
        }

        /// <summary>
        /// VersionString returns the text at bvv unchanged; nothing here parses it into a version
        /// type.
        /// </summary>
        public static unsafe string VersionString
        {
            get
            {
                return ((Module1.bvv != null) ? new string(Module1.bvv) : null);
            }
        }

        /// <summary>
        /// The weight getters cover fan beam Rx/Tx, fan split beam, mapping, and the RefA/RefB
        /// groups; each reads a field distinct from those of the Msr and BeamPattern groups.
        /// </summary>
        public static unsafe string WeightFanBeamRxXString
        {
            get
            {
                return ((Module1.bvj != null) ? new string(Module1.bvj) : null);
            }
        }

        public static unsafe string WeightFanBeamRxYString
        {
            get
            {
                return ((Module1.bvi != null) ? new string(Module1.bvi) : null);
            }
        }

        public static unsafe string WeightFanBeamTxXString
        {
            get
            {
                return ((Module1.bvw != null) ? new string(Module1.bvw) : null);
            }
        }

        public static unsafe string WeightFanBeamTxYString
        {
            get
            {
                return ((Module1.bun != null) ? new string(Module1.bun) : null);
            }
        }

        public static unsafe string WeightFanSplitBeamXString
        {
            get
            {
                return ((Module1.bxh != null) ? new string(Module1.bxh) : null);
            }
        }

        public static unsafe string WeightFanSplitBeamYString
        {
            get
            {
                return ((Module1.bxc != null) ? new string(Module1.bxc) : null);
            }
        }

        /// <summary>
        /// The three WeightMapping getters have no X/Y split: Rx, Tx and split beam each read a
        /// single field (bwn, bvh and bxw).
        /// </summary>
        public static unsafe string WeightMappingBeamRxString
        {
            get
            {
                return ((Module1.bwn != null) ? new string(Module1.bwn) : null);
            }
        }

        public static unsafe string WeightMappingBeamTxString
        {
            get
            {
                return ((Module1.bvh != null) ? new string(Module1.bvh) : null);
            }
        }

        public static unsafe string WeightMappingSplitBeamString
        {
            get
            {
                return ((Module1.bxw != null) ? new string(Module1.bxw) : null);
            }
        }

        public static unsafe string WeightRefABeamXString
        {
            get
            {
                return ((Module1.bvk != null) ? new string(Module1.bvk) : null);
            }
        }

        public static unsafe string WeightRefABeamYString
        {
            get
            {
                return ((Module1.byj != null) ? new string(Module1.byj) : null);
            }
        }

        public static unsafe string WeightRefASplitBeamXString
        {
            get
            {
                return ((Module1.bxu != null) ? new string(Module1.bxu) : null);
            }
        }

        public static unsafe string WeightRefASplitBeamYString
        {
            get
            {
                return ((Module1.bvd != null) ? new string(Module1.bvd) : null);
            }
        }

        public static unsafe string WeightRefBBeamXString
        {
            get
            {
                return ((Module1.btw != null) ? new string(Module1.btw) : null);
            }
        }

        public static unsafe string WeightRefBBeamYString
        {
            get
            {
                return ((Module1.bxv != null) ? new string(Module1.bxv) : null);
            }
        }

        public static unsafe string WeightRefBSplitBeamXString
        {
            get
            {
                return ((Module1.bxk != null) ? new string(Module1.bxk) : null);
            }
        }

        public static unsafe string WeightRefBSplitBeamYString
        {
            get
            {
                return ((Module1.byf != null) ? new string(Module1.byf) : null);
            }
        }

        /// <summary>
        /// XmlOverrideString hands back the text at bwp as a plain string; nothing here parses it
        /// as XML.
        /// </summary>
        public static unsafe string XmlOverrideString
        {
            get
            {
                return ((Module1.bwp != null) ? new string(Module1.bwp) : null);
            }
        }
    }
}

/*
 * Supplies the text for communication, transmit, beamforming, transducer, test and TRU monitoring
 * parameters through static read-only string properties. Every getter copies one Module1 field
 * into a new string when it is read. The class therefore keeps no state, needs no setup and can be
 * read in any order. Related values such as X/Y pairs, axis triples and supply rails each have
 * their own field and property rather than being built from a shared one.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class NTR
    {
        /// <summary>
        /// Each read allocates and fills a new string. A caller that needs the same text many
        /// times, for example inside a per-sample loop, can read it once and keep the local copy.
        /// </summary>
        unsafe public static string NTRCommunicationManagerString
        {
            get
            {
                return new string(Module1.blt);
            }
        }
        unsafe public static string DebugString
        {
            get
            {
                return new string(Module1.bli);
            }
        }
        /// <summary>
        /// This returns text read from Module1.bno. It does not report or set any element or sample
        /// index.
        /// </summary>
        unsafe public static string TransmitStartElementSampleString
        {
            get
            {
                return new string(Module1.bno);
            }
        }
        unsafe public static string TransmitString
        {
            get
            {
                return new string(Module1.bnv);
            }
        }
        unsafe public static string PassiveTransmissionString
        {
            get
            {
                return new string(Module1.bng);
            }
        }
        unsafe public static string DisconnectedElementsString
        {
            get
            {
                return new string(Module1.boc);
            }
        }
        unsafe public static string SoundSpeedString
        {
            get
            {
                return new string(Module1.bnm);
            }
        }
        unsafe public static string NoOfSamplesString
        {
            get
            {
                return new string(Module1.bnc);
            }
        }
        /// <summary>
        /// The transmit and receive IP texts come from separate fields, bnd and blx, so the two can
        /// differ. Nothing here parses or validates them as addresses.
        /// </summary>
        unsafe public static string LocalTransmitIPString
        {
            get
            {
                return new string(Module1.bnd);
            }
        }
        unsafe public static string LocalReceiveIPString
        {
            get
            {
                return new string(Module1.blx);
            }
        }
        unsafe public static string TransducerElementMapString
        {
            get
            {
                return new string(Module1.bnl);
            }
        }
        /// <summary>
        /// The X and Y spacing texts read bnq and bmh independently, so neither is derived from the
        /// other.
        /// </summary>
        unsafe public static string TransducerElementSpacing_XString
        {
            get
            {
                return new string(Module1.bnq);
            }
        }
        unsafe public static string TransducerElementSpacing_YString
        {
            get
            {
                return new string(Module1.bmh);
            }
        }
        /// <summary>
        /// The stabilization, MRU-to-vessel and array-to-vessel properties return text only. No
        /// matrix data is held or built in this class.
        /// </summary>
        unsafe public static string StabilizationMatrixString
        {
            get
            {
                return new string(Module1.bmb);
            }
        }
        /// <summary>
        /// This reads bbt, which is outside the bl- to bo-prefixed fields most NTR properties use.
        /// ArrayToVesselMatrixString's bbj is likewise outside that group, so keep both pairings in
        /// mind when reorganising Module1.
        /// </summary>
        unsafe public static string MRUToVesselMatrixString
        {
            get
            {
                return new string(Module1.bbt);
            }
        }
        unsafe public static string ArrayToVesselMatrixString
        {
            get
            {
                return new string(Module1.bbj);
            }
        }
        /// <summary>
        /// Reading this property returns the text of Module1.blw. It does not tell whether any beam
        /// configuration update has happened.
        /// </summary>
        unsafe public static string BeamConfigurationUpdatedString
        {
            get
            {
                return new string(Module1.blw);
            }
        }
        unsafe public static string NoOfBeamsString
        {
            get
            {
                return new string(Module1.bne);
            }
        }
        unsafe public static string ElementSampleFrequencyString
        {
            get
            {
                return new string(Module1.blr);
            }
        }
        /// <summary>
        /// PulseFormString reads aun, a field outside the group its neighbours use. The pulse
        /// slope, amplitude, phase and duration texts that follow each read their own field.
        /// </summary>
        unsafe public static string PulseFormString
        {
            get
            {
                return new string(Module1.aun);
            }
        }
        unsafe public static string SlopeString
        {
            get
            {
                return new string(Module1.bme);
            }
        }
        unsafe public static string AmplitudeString
        {
            get
            {
                return new string(Module1.bnp);
            }
        }
        unsafe public static string PhaseString
        {
            get
            {
                return new string(Module1.bmt);
            }
        }
        unsafe public static string PulseDurationString
        {
            get
            {
                return new string(Module1.bmp);
            }
        }
        unsafe public static string FrequencyString
        {
            get
            {
                return new string(Module1.bok);
            }
        }
        unsafe public static string DelayString
        {
            get
            {
                return new string(Module1.boa);
            }
        }
        unsafe public static string BeamDelayString
        {
            get
            {
                return new string(Module1.bmq);
            }
        }
        unsafe public static string SweepString
        {
            get
            {
                return new string(Module1.bmn);
            }
        }
        /// <summary>
        /// SectorAxisX, Y and Z read bnx, blu and bny. The three axis texts are independent values
        /// rather than one string split three ways.
        /// </summary>
        unsafe public static string SectorAxisXString
        {
            get
            {
                return new string(Module1.bnx);
            }
        }
        unsafe public static string SectorAxisYString
        {
            get
            {
                return new string(Module1.blu);
            }
        }
        unsafe public static string SectorAxisZString
        {
            get
            {
                return new string(Module1.bny);
            }
        }
        /// <summary>
        /// RotationAxisX, Y and Z read bmg, bmc and bni, which are separate from the sector-axis
        /// fields. Editing one axis text affects no other.
        /// </summary>
        unsafe public static string RotationAxisXString
        {
            get
            {
                return new string(Module1.bmg);
            }
        }
        unsafe public static string RotationAxisYString
        {
            get
            {
                return new string(Module1.bmc);
            }
        }
        unsafe public static string RotationAxisZString
        {
            get
            {
                return new string(Module1.bni);
            }
        }
        unsafe public static string FocusXString
        {
            get
            {
                return new string(Module1.bmv);
            }
        }
        unsafe public static string FocusYString
        {
            get
            {
                return new string(Module1.bnt);
            }
        }
        unsafe public static string BeamWidthXString
        {
            get
            {
                return new string(Module1.bms);
            }
        }
        unsafe public static string BeamWidthYString
        {
            get
            {
                return new string(Module1.bog);
            }
        }
        /// <summary>
        /// This returns the text from Module1.bnz only. It carries no record of whether beam
        /// weights were actually updated.
        /// </summary>
        unsafe public static string BeamWeightsUpdatedString
        {
            get
            {
                return new string(Module1.bnz);
            }
        }
        unsafe public static string NoOfBeamWeightSetsString
        {
            get
            {
                return new string(Module1.bly);
            }
        }
        /// <summary>
        /// The X and Y element-count texts for weight sets read bmi and boe. No count is computed
        /// or checked here.
        /// </summary>
        unsafe public static string WeightSetsX_ElementCountString
        {
            get
            {
                return new string(Module1.bmi);
            }
        }
        unsafe public static string WeightSetsY_ElementCountString
        {
            get
            {
                return new string(Module1.boe);
            }
        }
        unsafe public static string BeamWeightMappingString
        {
            get
            {
                return new string(Module1.bmx);
            }
        }
        /// <summary>
        /// The row and column weight texts read bmu and bnh independently of WeightSetsString's
        /// bls.
        /// </summary>
        unsafe public static string BeamRowWeightString
        {
            get
            {
                return new string(Module1.bmu);
            }
        }
        unsafe public static string BeamColWeightString
        {
            get
            {
                return new string(Module1.bnh);
            }
        }
        unsafe public static string WeightSetsString
        {
            get
            {
                return new string(Module1.bls);
            }
        }
        unsafe public static string RxFpaGainFactorString
        {
            get
            {
                return new string(Module1.bmz);
            }
        }
        unsafe public static string RxFpaCompensationString
        {
            get
            {
                return new string(Module1.boj);
            }
        }
        /// <summary>
        /// Reading TRUArmedString returns the text of Module1.bmd. It neither arms nor queries
        /// anything.
        /// </summary>
        unsafe public static string TRUArmedString
        {
            get
            {
                return new string(Module1.bmd);
            }
        }
        /// <summary>
        /// The three BITE properties read bnb, bnj and bof. Each returns its own text and none
        /// depends on another.
        /// </summary>
        unsafe public static string BITETestSignalAmplitudeString
        {
            get
            {
                return new string(Module1.bnb);
            }
        }
        unsafe public static string BITETestSignalFrequencyString
        {
            get
            {
                return new string(Module1.bnj);
            }
        }
        unsafe public static string BITETxVoltageCurrentString
        {
            get
            {
                return new string(Module1.bof);
            }
        }
        unsafe public static string StatusString
        {
            get
            {
                return new string(Module1.bld);
            }
        }
        unsafe public static string SystemNameString
        {
            get
            {
                return new string(Module1.bna);
            }
        }

        /// <summary>
        /// ElementPosString reads bmm. Its text is independent of TransducerElementMapString's bnl.
        /// </summary>
        unsafe public static string ElementPosString
        {
            get
            {
                return new string(Module1.bmm);
            }
        }
        /// <summary>
        /// The temperature and voltage properties each read one field; for example,
        /// TRUTemperatureString reads bnw and TRUTemperature2String reads bnf. A new monitored
        /// value therefore needs its own Module1 field and a getter built the same way.
        /// </summary>
        unsafe public static string TRUTemperatureString
        {
            get
            {
                return new string(Module1.bnw);
            }
        }
        unsafe public static string TRUHighVoltageString
        {
            get
            {
                return new string(Module1.bmr);
            }
        }
        unsafe public static string TRUInput6VString
        {
            get
            {
                return new string(Module1.bma);
            }
        }
        unsafe public static string TRUInput12VString
        {
            get
            {
                return new string(Module1.bmj);
            }
        }
        unsafe public static string TRUHighVoltage2String
        {
            get
            {
                return new string(Module1.blq);
            }
        }
        unsafe public static string TRUInput5VString
        {
            get
            {
                return new string(Module1.bod);
            }
        }
        unsafe public static string TRUInput3V3String
        {
            get
            {
                return new string(Module1.bmw);
            }
        }
        unsafe public static string TRUInput2V5String
        {
            get
            {
                return new string(Module1.bml);
            }
        }
        unsafe public static string TRUInput1V2String
        {
            get
            {
                return new string(Module1.boi);
            }
        }
        unsafe public static string TRUTemperature2String
        {
            get
            {
                return new string(Module1.bnf);
            }
        }
        unsafe public static string TRUHumidityString
        {
            get
            {
                return new string(Module1.bmf);
            }
        }
        unsafe public static string TRUBoardVersionString
        {
            get
            {
                return new string(Module1.bnk);
            }
        }
        /// <summary>
        /// The four register properties read unrelated fields: bmy, blv, bmk and bnr. The digit in
        /// each name is not used to index anything in this code.
        /// </summary>
        unsafe public static string TestFpaReg0String
        {
            get
            {
                return new string(Module1.bmy);
            }
        }
        unsafe public static string TestFpaReg1String
        {
            get
            {
                return new string(Module1.blv);
            }
        }
        unsafe public static string TestFpaReg2String
        {
            get
            {
                return new string(Module1.bmk);
            }
        }
        unsafe public static string TestFpaReg3String
        {
            get
            {
                return new string(Module1.bnr);
            }
        }
        unsafe public static string FpaGainModeString
        {
            get
            {
                return new string(Module1.blz);
            }
        }
        unsafe public static string CollectSystemInfoString
        {
            get
            {
                return new string(Module1.bnn);
            }
        }
        /// <summary>
        /// DisconnectedBoardsString, DisconnectedElementsString and DisconnectedModulesString read
        /// three separate fields, bnu, boc and bmo. Callers get three distinct texts.
        /// </summary>
        unsafe public static string DisconnectedBoardsString
        {
            get
            {
                return new string(Module1.bnu);
            }
        }
        unsafe public static string ApplicationVersionString
        {
            get
            {
                return new string(Module1.boh);
            }
        }
        unsafe public static string SWTxBeamformerString
        {
            get
            {
                return new string(Module1.bns);
            }
        }
        /// <summary>
        /// NoisefilterAlpha is built like its neighbours even though its name lacks the String
        /// suffix. Callers reach it as NTR.NoisefilterAlpha.
        /// </summary>
        unsafe public static string NoisefilterAlpha
        {
            get
            {
                return new string(Module1.bob);
            }
        }
        /// <summary>
        /// As with every other getter here, the string is copied from Module1.bmo at the time of
        /// the read.
        /// </summary>
        unsafe public static string DisconnectedModulesString
        {
            get
            {
                return new string(Module1.bmo);
            }
        }
    }
}

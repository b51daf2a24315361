/*
 * Exposes fourteen transmit beam former parameter texts as static properties of a class that holds
 * no instance state. Each getter reads one distinct CommonTexts.Module1 field inside an unsafe
 * block and builds a new string from it on every call. Callers therefore never share a cached
 * instance, and repeated reads in a loop allocate each time. No getter depends on another, so they
 * can be read in any order.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class TxBeamFormer
    {
        /// <summary>
        /// Field names do not follow property order (DebugString reads bli, StatusString reads
        /// bld), so when adding or moving a text, check the field against the property rather than
        /// against the sequence.
        /// </summary>
        public static string DebugString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bli);
                }
            }
        }

        public static string StatusString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bld);
                }
            }
        }

        public static string BeamFormerAlgorithmString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blg);
                }
            }
        }

        /// <summary>
        /// The three transmit-on texts read blb, bkz and bky. Keep each pairing when editing, since
        /// nothing in the type system catches a swapped field and the wrong text would be returned
        /// silently.
        /// </summary>
        public static string TransmitOnStavesString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blb);
                }
            }
        }

        public static string TransmitOnRingsString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bkz);
                }
            }
        }

        public static string TransmitOnElementsString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bky);
                }
            }
        }

        public static string PhaseIncrementStaveOmniString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blh);
                }
            }
        }

        public static string PhaseIncrementSectorOmniString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bkx);
                }
            }
        }

        public static string StabilizationOnString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.bla);
                }
            }
        }

        public static string RLongScaleParameterString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blf);
                }
            }
        }

        public static string VerticalTiltOfEarString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blj);
                }
            }
        }

        public static string VerticalCurvatureString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blc);
                }
            }
        }

        public static string WindowShapeFactorString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.ble);
                }
            }
        }

        /// <summary>
        /// The last getter follows the same pattern; a new text added after it needs its own field
        /// in CommonTexts.Module1 and its own unsafe block.
        /// </summary>
        public static string SoftwareProcessingEnabledString
        {
            get
            {
                unsafe
                {
                    return new string(CommonTexts.Module1.blk);
                }
            }
        }

    }
}

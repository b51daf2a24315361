/*
 * Exposes reference-beam texts held in native memory through static getters. Each getter reads its
 * own Module1 field and gives null when that pointer is null. Otherwise it copies the characters
 * up to the first zero into a new string.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class BeamConfiguration_ReferenceBeam
    {
        public static unsafe string ActiveString
        {
            get
            {
                return ((Module1.boq != null) ? new string(Module1.boq) : null);
            }
        }

        public static unsafe string FrequencyString
        {
            get
            {
                return ((Module1.bok != null) ? new string(Module1.bok) : null);
            }
        }

        /// <summary>
        /// Opening and steering each come as X/Y pairs over separate fields (bos/bor and bop/boo),
        /// so either half can be null while the other holds text.
        /// </summary>
        public static unsafe string OpeningXString
        {
            get
            {
                return ((Module1.bos != null) ? new string(Module1.bos) : null);
            }
        }

        public static unsafe string OpeningYString
        {
            get
            {
                return ((Module1.bor != null) ? new string(Module1.bor) : null);
            }
        }

        public static unsafe string SteeringXString
        {
            get
            {
                return ((Module1.bop != null) ? new string(Module1.bop) : null);
            }
        }

        public static unsafe string SteeringYString
        {
            get
            {
                return ((Module1.boo != null) ? new string(Module1.boo) : null);
            }
        }
    }
}

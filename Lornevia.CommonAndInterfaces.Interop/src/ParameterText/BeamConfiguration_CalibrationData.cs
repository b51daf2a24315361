/*
 * Exposes four calibration texts held in native memory: each static getter reads its own Module1
 * field, returns null for a null pointer, and otherwise returns a new string copied up to the zero
 * terminator.
 */
namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class BeamConfiguration_CalibrationData
    {
        public static unsafe string CalibrationDescriptionString
        {
            get
            {
                return ((Module1.awn != null) ? new string(Module1.awn) : null);
            }
        }

        public static unsafe string GainCorrectionString
        {
            get
            {
                return ((Module1.awq != null) ? new string(Module1.awq) : null);
            }
        }

        public static unsafe string NominalGainString
        {
            get
            {
                return ((Module1.awo != null) ? new string(Module1.awo) : null);
            }
        }

        /// <summary>
        /// Each get copies afresh, so later changes to the memory at awp show up on the next read.
        /// </summary>
        public static unsafe string SaCorrectionString
        {
            get
            {
                return ((Module1.awp != null) ? new string(Module1.awp) : null);
            }
        }
    }
}

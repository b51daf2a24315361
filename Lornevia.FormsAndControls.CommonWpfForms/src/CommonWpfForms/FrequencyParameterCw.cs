/*
 * Has the same fields as FrequencyParameter plus PulseLength and TxPower; because it is a struct,
 * it is copied on assignment, so edits to a copy never reach the original.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public struct FrequencyParameterCw
    {
        public int Frequency;
        public double Gain;
        public double SaCorrection;
        public double Impedance;
        public double Phase;
        public double PulseLength;
        public double TxPower;
        public double BeamWidthAlongship;
        public double BeamWidthAthwartship;
        public double OffsetAlongship;
        public double OffsetAthwartship;
    }
}

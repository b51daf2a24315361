/*
 * Mutable value type grouping per-frequency settings: an integer frequency, gain, Sa correction,
 * impedance, phase, and alongship and athwartship beam widths and offsets.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public struct FrequencyParameter
    {
        public int Frequency;
        public double Gain;
        public double SaCorrection;
        public double Impedance;
        public double Phase;
        public double BeamWidthAlongship;
        public double BeamWidthAthwartship;
        public double OffsetAlongship;
        public double OffsetAthwartship;
    }
}

/*
 * Data holder for one transducer parameter set: frequencies, beam widths, angle values, per-index
 * gain and Sa-correction arrays, and two per-frequency calibration lists that
 * TransducerDescription fills from storage and copies field by field.
 */
using System.Collections.Generic;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class TransducerParameters
    {
        public int Frequency { get; set; }
        public int FrequencyMinimum { get; set; }
        public int FrequencyMaximum { get; set; }
        public string Beamtype { get; set; }
        public string BeamId { get; set; }
        public double Equivalent2WayBeamAngle { get; set; }
        public double[] Gain { get; set; }
        public double[] SaCorrection { get; set; }
        public double MaxTxPower { get; set; }
        public double ThreedBBeamwidthAlongship { get; set; }
        public double ThreedBBeamwidthAthwartship { get; set; }
        public double AngleSensitivityAlongship { get; set; }
        public double AngleSensitivityAthwartship { get; set; }
        public double OffsetAlongship { get; set; }
        public double OffsetAthwartship { get; set; }
        public double DirectivityDropAt2XBeamWidth { get; set; }

        /// <summary>
        /// Both lists start empty, not null, so callers can read Count or add entries without a
        /// null check.
        /// </summary>
        public List<FrequencyParameter> FrequencyParameters = new List<FrequencyParameter>();
        public List<FrequencyParameterCw> FrequencyParametersCw = new List<FrequencyParameterCw>();
    }
}

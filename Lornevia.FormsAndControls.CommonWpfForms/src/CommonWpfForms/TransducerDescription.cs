/*
 * Holds one transducer's identity and a list of parameter sets, filled either from a hierarchical
 * parameter storage or by copying another description. Load reads name, article number and type,
 * then builds one TransducerParameters per "TransducerParameter" sub-storage, or a single one from
 * the storage itself when there are none. LoadTransducerParameters does the per-set reading of the
 * ';'-separated gain and Sa-correction lists and the optional FrequencyPar and FrequencyParCW
 * entries. The copy constructor and SetDefaultValues give the copy its own arrays and lists, and
 * AddCalibration later swaps calibration lists into the first set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public class TransducerDescription
    {
        public string Name { get; set; }
        public string CustomName { get; set; }
        public string ArticleNumber { get; set; }
        public int SerialNumber { get; set; }
        public string TransducerType { get; set; }
        public bool IsConnectedToTransceiver { get; set; }
        public bool IsAutomaticallyInstalledFromChipInfo { get; set; }

        /// <summary>
        /// The serial number is appended only when it is positive, so serial 0 (the storage
        /// default) shows just the name; Name "T1" with serial 1234 gives "T1 Ser.No: 1234".
        /// </summary>
        public override string ToString()
        {
            if (SerialNumber > 0)
            {
                return Name + " Ser.No: " + SerialNumber;
            }
            return Name;
        }

        /// <summary>
        /// Raw gain and Sa-correction text from the most recent LoadTransducerParameters call; each
        /// call overwrites them, so after loading several sets they hold the last set's text.
        /// </summary>
        private string _gain = "";
        private string _sac = "";

        /// <summary>
        /// One entry per set read by Load or copied by SetDefaultValues; AddCalibration works only
        /// on index 0.
        /// </summary>
        public List<TransducerParameters> TransducerParametersList = new List<TransducerParameters>();

        public TransducerDescription()
        {
        }

        /// <summary>
        /// Copies the identity fields, then lets SetDefaultValues copy type, article number and
        /// parameter sets; the two flag properties keep their default false.
        /// </summary>
        public TransducerDescription(TransducerDescription source)
        {
            Name = source.Name;
            CustomName = source.CustomName;
            ArticleNumber = source.ArticleNumber;
            SerialNumber = source.SerialNumber;
            SetDefaultValues(source);
        }

        /// <summary>
        /// Appends a copy of every source set to this list without clearing it, so calling it twice
        /// doubles the sets. Gain and SaCorrection get new arrays and the two frequency lists new
        /// List instances, so editing the copy's arrays or adding and removing list entries does
        /// not reach the source.
        /// </summary>
        public void SetDefaultValues(TransducerDescription source)
        {
            TransducerType = source.TransducerType;
            ArticleNumber = source.ArticleNumber;
            foreach (TransducerParameters sourceParameters in source.TransducerParametersList)
            {
                TransducerParameters parameters = new TransducerParameters()
                {
                    Frequency = sourceParameters.Frequency,
                    FrequencyMinimum = sourceParameters.FrequencyMinimum,
                    FrequencyMaximum = sourceParameters.FrequencyMaximum,
                    Beamtype = sourceParameters.Beamtype,
                    BeamId = sourceParameters.BeamId,
                    Equivalent2WayBeamAngle = sourceParameters.Equivalent2WayBeamAngle
                };
                double[] gain = new double[sourceParameters.Gain.Length];
                sourceParameters.Gain.CopyTo(gain, 0);
                parameters.Gain = gain;
                double[] saCorrection = new double[sourceParameters.SaCorrection.Length];
                sourceParameters.SaCorrection.CopyTo(saCorrection, 0);
                parameters.SaCorrection = saCorrection;
                parameters.MaxTxPower = sourceParameters.MaxTxPower;
                parameters.ThreedBBeamwidthAlongship = sourceParameters.ThreedBBeamwidthAlongship;
                parameters.ThreedBBeamwidthAthwartship = sourceParameters.ThreedBBeamwidthAthwartship;
                parameters.AngleSensitivityAlongship = sourceParameters.AngleSensitivityAlongship;
                parameters.AngleSensitivityAthwartship = sourceParameters.AngleSensitivityAthwartship;
                parameters.OffsetAlongship = sourceParameters.OffsetAlongship;
                parameters.OffsetAthwartship = sourceParameters.OffsetAthwartship;
                parameters.DirectivityDropAt2XBeamWidth = sourceParameters.DirectivityDropAt2XBeamWidth;
                parameters.FrequencyParameters = new List<FrequencyParameter>(sourceParameters.FrequencyParameters);
                parameters.FrequencyParametersCw = new List<FrequencyParameterCw>(sourceParameters.FrequencyParametersCw);
                TransducerParametersList.Add(parameters);
            }
        }

        /// <summary>
        /// Does nothing unless the context is an IHierarchicalParameterStg2; otherwise it appends
        /// to TransducerParametersList without clearing it, so loading twice duplicates the sets.
        /// </summary>
        public void Load(object pUnkStateContext)
        {
            IHierarchicalParameterStg2 stg = pUnkStateContext as IHierarchicalParameterStg2;
            if (stg == null)
            {
                return;
            }
            Name = stg.GetValue(EKText.TransducerNameString, "");
            ArticleNumber = stg.GetValue(EKText.ArticleNumberString, "");
            TransducerType = stg.GetValue(EKText.TransducerTypeString, "");
            // Nested layout, with one "TransducerParameter" sub-storage per set; the count only
            // chooses between this layout and the flat one below.
            int parameterCount = stg.GetSubStoragesByName("TransducerParameter").Count();
            if (parameterCount > 0)
            {
                foreach (IHierarchicalParameterStg2 subStg in stg.GetSubStoragesByName("TransducerParameter"))
                {
                    TransducerParameters parameters = LoadTransducerParameters(subStg);
                    TransducerParametersList.Add(parameters);
                }
            }
            else
            {
                // Flat layout: the parameters sit on the transducer storage itself and the type
                // comes from the beam type, replacing the type string read above. "single" in any
                // letter case is kept as written (e.g. "Single"); anything else, including empty,
                // becomes "Split4".
                TransducerParameters parameters = LoadTransducerParameters(stg);
                if (parameters.Beamtype.ToUpper() == "SINGLE")
                {
                    TransducerType = parameters.Beamtype;
                }
                else
                {
                    TransducerType = "Split4";
                }
                TransducerParametersList.Add(parameters);
            }
        }

        /// <summary>
        /// Returns null for a non-storage context, which Load never passes. Each call also
        /// overwrites this description's SerialNumber, so with several sets the last one read
        /// decides it.
        /// </summary>
        private TransducerParameters LoadTransducerParameters(object pUnkStateContext)
        {
            TransducerParameters parameters = new TransducerParameters();
            IHierarchicalParameterStg2 stg = pUnkStateContext as IHierarchicalParameterStg2;
            if (stg == null)
            {
                return null;
            }
            SerialNumber = stg.GetValue(EKText.TransducerString + EKText.SerialNumberString, 0);
            parameters.Frequency = stg.GetValue(EKText.FrequencyString, 0);
            parameters.FrequencyMinimum = stg.GetValue(EKText.FrequencyMinimumString, 0);
            parameters.FrequencyMaximum = stg.GetValue(EKText.FrequencyMaximumString, 0);
            parameters.Beamtype = stg.GetValue(EKText.BeamTypeString, "");
            parameters.BeamId = stg.GetValue(EKText.BeamIdString, "");
            parameters.Equivalent2WayBeamAngle = stg.GetValue(EKText.EquivalentBeamAngleString, 0d);

            _gain = stg.GetValue(EKText.GainString, "");
            string[] gainValues = _gain.Split(';');
            parameters.Gain = new double[gainValues.Length];
            for (int i = 0; i < parameters.Gain.Length; i++)
            {
                if (gainValues[i].Length > 0)
                {
                    parameters.Gain[i] = Convert.ToDouble(gainValues[i], CultureInfo.InvariantCulture);
                }
            }

            // Sa correction uses the same format and empty-field rule as gain.
            _sac = stg.GetValue(EKText.SaCorrectionString, "");
            string[] sacValues = _sac.Split(';');
            parameters.SaCorrection = new double[sacValues.Length];
            for (int i = 0; i < parameters.SaCorrection.Length; i++)
            {
                if (sacValues[i].Length > 0)
                {
                    parameters.SaCorrection[i] = Convert.ToDouble(sacValues[i], CultureInfo.InvariantCulture);
                }
            }

            parameters.MaxTxPower = stg.GetValue(EKText.MaxTxPowerTransducerString, 0d);
            parameters.ThreedBBeamwidthAlongship = stg.GetValue(EKText.BeamWidthAlongshipString, 0d);
            parameters.ThreedBBeamwidthAthwartship = stg.GetValue(EKText.BeamWidthAthwartshipString, 0d);
            parameters.AngleSensitivityAlongship = stg.GetValue(EKText.AngleSensitivityAlongshipString, 0d);
            parameters.AngleSensitivityAthwartship = stg.GetValue(EKText.AngleSensitivityAthwartshipString, 0d);
            parameters.OffsetAlongship = stg.GetValue(EKText.AngleOffsetAlongshipString, 0d);
            parameters.OffsetAthwartship = stg.GetValue(EKText.AngleOffsetAthwartshipString, 0d);
            parameters.DirectivityDropAt2XBeamWidth = stg.GetValue(EKText.DirectivityDropAt2XBeamWidthString, 0d);

            // Entries without a "Frequency" value are logged and skipped. Beam widths default to
            // this set's 3 dB widths read above, impedance to 75 and the rest to 0.
            if (stg.ContainsSubStg("FrequencyPar"))
            {
                foreach (IHierarchicalParameterStg2 frequencyStg in stg.GetSubStoragesByName("FrequencyPar"))
                {
                    if (frequencyStg.ContainsValue("Frequency"))
                    {
                        FrequencyParameter frequencyParameter = new FrequencyParameter()
                        {
                            Frequency = frequencyStg.GetValue(EKText.FrequencyString, 0),
                            Gain = frequencyStg.GetValue(EKText.GainString, 0d),
                            SaCorrection = frequencyStg.GetValue(EKText.SaCorrectionString, 0d),
                            Impedance = frequencyStg.GetValue(EKText.ImpedanceString, 75d),
                            Phase = frequencyStg.GetValue(EKText.PhaseString, 0d),
                            BeamWidthAlongship = frequencyStg.GetValue(EKText.BeamWidthAlongshipString, parameters.ThreedBBeamwidthAlongship),
                            BeamWidthAthwartship = frequencyStg.GetValue(EKText.BeamWidthAthwartshipString, parameters.ThreedBBeamwidthAthwartship),
                            OffsetAlongship = frequencyStg.GetValue(EKText.AngleOffsetAlongshipString, 0d),
                            OffsetAthwartship = frequencyStg.GetValue(EKText.AngleOffsetAthwartshipString, 0d)
                        };
                        parameters.FrequencyParameters.Add(frequencyParameter);
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("FrequencyPar contains no Frequency");
                    }
                }
            }

            // Same skip rule as FrequencyPar, but impedance defaults to 0, and pulse length and
            // transmit power are also read.
            if (stg.ContainsSubStg("FrequencyParCW"))
            {
                foreach (IHierarchicalParameterStg2 frequencyStg in stg.GetSubStoragesByName("FrequencyParCW"))
                {
                    if (frequencyStg.ContainsValue("Frequency"))
                    {
                        FrequencyParameterCw frequencyParameterCw = new FrequencyParameterCw()
                        {
                            Frequency = frequencyStg.GetValue(EKText.FrequencyString, 0),
                            Gain = frequencyStg.GetValue(EKText.GainString, 0d),
                            SaCorrection = frequencyStg.GetValue(EKText.SaCorrectionString, 0d),
                            Impedance = frequencyStg.GetValue(EKText.ImpedanceString, 0d),
                            Phase = frequencyStg.GetValue(EKText.PhaseString, 0d),
                            PulseLength = frequencyStg.GetValue(EKText.PulseLengthString, 0d),
                            TxPower = frequencyStg.GetValue(EKText.TransmitPowerString, 0d),
                            BeamWidthAlongship = frequencyStg.GetValue(EKText.BeamWidthAlongshipString, parameters.ThreedBBeamwidthAlongship),
                            BeamWidthAthwartship = frequencyStg.GetValue(EKText.BeamWidthAthwartshipString, parameters.ThreedBBeamwidthAthwartship),
                            OffsetAlongship = frequencyStg.GetValue(EKText.AngleOffsetAlongshipString, 0d),
                            OffsetAthwartship = frequencyStg.GetValue(EKText.AngleOffsetAthwartshipString, 0d)
                        };
                        parameters.FrequencyParametersCw.Add(frequencyParameterCw);
                    }
                    else
                    {
                        MsgLog.LogDebugMessage("FrequencyParCW contains no Frequency");
                    }
                }
            }
            return parameters;
        }

        /// <summary>
        /// Touches only the first set on each side. Returns when the other description has no sets;
        /// each list is replaced only when the other's is non-empty, so an empty list there keeps
        /// the entries here. This description needs at least one set, or index 0 throws.
        /// </summary>
        internal void AddCalibration(TransducerDescription tdFound)
        {
            if (tdFound.TransducerParametersList.Count == 0)
            {
                return;
            }
            if (tdFound.TransducerParametersList[0].FrequencyParameters.Count > 0)
            {
                // Clear empties the old list object before the field points at the new copy, so
                // code still holding the old list sees it empty.
                TransducerParametersList[0].FrequencyParameters.Clear();
                TransducerParametersList[0].FrequencyParameters = new List<FrequencyParameter>(tdFound.TransducerParametersList[0].FrequencyParameters);
            }
            if (tdFound.TransducerParametersList[0].FrequencyParametersCw.Count > 0)
            {
                TransducerParametersList[0].FrequencyParametersCw.Clear();
                TransducerParametersList[0].FrequencyParametersCw = new List<FrequencyParameterCw>(tdFound.TransducerParametersList[0].FrequencyParametersCw);
            }
        }
    }
}

/*
 * Builds the data sets for a frequency-response chart: a reference sphere curve, upper and lower
 * deviation-limit curves around it, and one curve or flat marker for each received target.
 * AddSphere loads the reference curve and sets the axis ranges. ConnectSubscriber wires two
 * events: each ping start resets the shown list to the reference sets, and each single target
 * appends either a full curve or a two-point marker. Every change publishes a new SampleDataSets
 * object and raises PropertyChanged, which is how the chart learns of updates. Changing
 * MaxDeviation by more than 0.05 rebuilds the limit curves when a sphere is loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.Interfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.FormsAndControls.CommonWpfControls;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// Target curves and markers take their value range, and markers their frequency range, from
    /// the sphere set, so AddSphere has to run before targets arrive; otherwise the null access is
    /// caught and logged and nothing is added.
    /// </summary>
    internal class FrequencyResponseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Sphere sample set 
        /// </summary>
        private SampleSet _sphereSampleSet;

        /// <summary>
        /// Max deviation Upper sample set 
        /// </summary>
        private SampleSet _maxDevUSampleSet;

        /// <summary>
        /// Max deviation Lower sample set 
        /// </summary>
        private SampleSet _maxDevLSampleSet;
        
        /// <summary>
        /// _sphereMinValue
        /// </summary>
        private double _sphereMinValue;

        /// <summary>
        ///_sphereMaxValue
        /// </summary>
        private double _sphereMaxValue;
        
        /// <summary>
        /// The sample data sets
        /// </summary>
        SampleDataSets _sampleDataSets = new SampleDataSets(new List<SampleSet>());
        /// <summary>
        /// Running list of the sets currently shown: the reference sets plus the targets added
        /// since the last ping start. Each publish copies it, so later edits to this list do not
        /// change an already published object.
        /// </summary>
        readonly List<SampleSet> _sampleSets = new List<SampleSet>();

        /// <summary>
        /// Max deviation limit
        /// </summary>
        private double _maxDeviation = 3;

        /// <summary>
        /// used pulse form
        /// </summary>
        private int _pulseForm = 1;

        /// <summary>
        /// Creator
        /// </summary>
        public FrequencyResponseViewModel()
        {
        }

        /// <summary>
        /// Connect the view model to the model (TargetSubscriber)
        /// </summary>
        /// <param name="targetSubscriber">The target subscriber</param>
        internal void ConnectSubscriber(TargetSubscriber targetSubscriber)
        {
            // Both handlers add to or reset _sampleSets, so the order of events from the
            // subscriber decides what the chart shows.
            targetSubscriber.NewSingleTarget += targetSubscriber_NewSingleTarget;
            targetSubscriber.NewPingStarted += targetSubscriber_NewPingStarted;
            // Band is in Hz, so markers span 3 kHz, centred on the target's start frequency.
            Band = 3000;
        }

        /// <summary>
        /// Drops the previous ping's target sets and reseeds the list with the sphere and whichever
        /// limit sets exist. With no sphere loaded, the list stays empty and nothing is
        /// republished.
        /// </summary>
        private void targetSubscriber_NewPingStarted(object sender, EventArgs e)
        {
            _sampleSets.Clear();

            if (_sphereSampleSet != null)
            {
                var sampleSetList = new List<SampleSet> { _sphereSampleSet };
                _sampleSets.Add(_sphereSampleSet);
                if (_maxDevUSampleSet != null)
                {
                    sampleSetList.Add(_maxDevUSampleSet);
                    _sampleSets.Add(_maxDevUSampleSet);
                }
                if (_maxDevLSampleSet != null)
                {
                    sampleSetList.Add(_maxDevLSampleSet);
                    _sampleSets.Add(_maxDevLSampleSet);
                }
                SampleDataSets = new SampleDataSets(sampleSetList);
            }
        }

        /// <summary>
        /// Function to receive a single target set
        /// </summary>
        /// <param name="singleTarget"></param>
        public void targetSubscriber_NewSingleTarget(SingleTargetData singleTarget)
        {
            // Targets without a frequency response are drawn as a flat marker at their compensated
            // TS instead of as a curve.
            if (!singleTarget.FrequencyResponseAvailable)
            {
                CreateMarker(singleTarget);
                return;
            }
            
            CreateCurve(singleTarget);
        }

        //Function to get the activated target view model from the list (selected row)
        public void TargetListContext_NewTargetSelected(SingleTargetData singleTarget)
        {
            // Runs the ping-start reset first, so the chart shows only the reference sets and the
            // selected target.
            targetSubscriber_NewPingStarted(null, new EventArgs());
            if (singleTarget.FrequencyResponseAvailable)
            {
                CreateCurve(singleTarget);
            }
            else
            {
                CreateMarker(singleTarget);
            }
        }


        /// <summary>
        /// Sample data sets to the SampleGraph
        /// </summary>
        public SampleDataSets SampleDataSets
        {
            get { return _sampleDataSets; }

            set
            {
                _sampleDataSets = value;
                Notify("SampleDataSets");
            }
        }

        /// <summary>
        /// Create a new curve to be displayed
        /// </summary>
        /// <param name="singleTarget"></param>
        private void CreateCurve(SingleTargetData singleTarget)
        {
            try
            {
                // Frequencies arrive in Hz and are divided by 1000, so the x axis is in kHz.
                var sampleSet = new SampleSet { CurveValues = new List<Sample>(), MinIndex = singleTarget.FrequencyMin / 1000, MaxIndex = singleTarget.FrequencyMax / 1000 };
                // A zero span would give every point the same x value, so no set is added.
                if (Math.Abs(sampleSet.MaxIndex - sampleSet.MinIndex - 0) < 1e-12)
                {
                    return; //not able to show single frequency only
                }
                    
                var deltaSamples = sampleSet.MaxIndex - sampleSet.MinIndex;
                for (var i = 0; i < singleTarget.CompensatedFrequencyResponse.Length; i++)
                {
                    var tSValue = singleTarget.CompensatedFrequencyResponse[i];
                    // Spreads the points evenly from MinIndex towards MaxIndex. For example,
                    // MinIndex 90, MaxIndex 170 and 4 points give 90, 110, 130 and 150, so the
                    // last point sits one step below MaxIndex.
                    var valueY = i * deltaSamples / singleTarget.CompensatedFrequencyResponse.Length + sampleSet.MinIndex;
                    sampleSet.CurveValues.Add(new Sample(tSValue, valueY));
                }

                sampleSet.IndexUnit = "kHz";
                sampleSet.ValueUnit = "dB";                
                sampleSet.NameId = Properties.Resources.TooltipRange + singleTarget.Range.ToString("F2") + " m"; // chart ref on mouse pressed.
                // Copying the sphere's padded value range keeps every set on the same y scale.
                sampleSet.MinValue = _sphereSampleSet.MinValue;
                sampleSet.MaxValue = _sphereSampleSet.MaxValue;
                // ValidPoints is the index of the first zero in WithinMaxBeamCompensation, or -1
                // when there is none. For example, [1,1,0,1] gives 2.
                var validPoints = -1;
                for (var i = 0; i < singleTarget.WithinMaxBeamCompensation.Length; i++)
                {
                    if (singleTarget.WithinMaxBeamCompensation[i]==0)
                    {
                        validPoints = i;
                        break;
                    }
                }
                sampleSet.ValidPoints = validPoints;
                _sampleSets.Add(sampleSet);
                // The list is cloned so the published object holds a snapshot of the sets at this
                // moment.
                SampleDataSets = new SampleDataSets(new List<SampleSet>(_sampleSets));
            }
            catch (Exception e)
            {
                MsgLog.LogMaintenanceMessage("FrequencyResponseViewModel:Exception in Draw curves. " + e.Message);
            }
        }

        /// <summary>
        /// Create a new red line (marker) to be displayed, when there does not exist a frequency response
        /// </summary>
        /// <param name="singleTarget"></param>
        private void CreateMarker(SingleTargetData singleTarget)
        {
            try
            {
                var sampleSet = new SampleSet { CurveValues = new List<Sample>() };

                // The marker is a horizontal line at the compensated TS, with the same value at
                // both ends.
                double targetStreghtComp = singleTarget.TsComp;

                // With FrequencyMin 38000 and Band 3000, the two points fall at 36.5 and 39.5 kHz.
                sampleSet.CurveValues.Add(new Sample(targetStreghtComp, (singleTarget.FrequencyMin - (Band / 2)) / 1000));   //startpunkt
                sampleSet.CurveValues.Add(new Sample(targetStreghtComp, (singleTarget.FrequencyMin + (Band / 2)) / 1000));   //endepunkt

                sampleSet.IndexUnit = "kHz";
                sampleSet.ValueUnit = "dB";
                sampleSet.NameId = Properties.Resources.TooltipRange + singleTarget.Range.ToString("F2") + " m";
                sampleSet.MinValue = _sphereSampleSet.MinValue;
                sampleSet.MaxValue = _sphereSampleSet.MaxValue;
                // The marker has no span of its own, so it takes the sphere's x range.
                sampleSet.MinIndex = _sphereSampleSet.MinIndex;
                sampleSet.MaxIndex = _sphereSampleSet.MaxIndex;

                _sampleSets.Add(sampleSet);
                SampleDataSets = new SampleDataSets(new List<SampleSet>(_sampleSets));
            }
            catch (Exception e)
            {
                MsgLog.LogMaintenanceMessage("FrequencyResponseViewModel:Exception in Draw curves. " + e.Message);
            }
        }

        /// <summary>
        /// Replaces the reference curve and both limit sets. The limit shape depends on pulseform:
        /// above zero the limits follow the curve, otherwise they are flat around the middle value.
        /// _pulseForm is kept for RedrawMaxDeviation.
        /// </summary>
        public void AddSphere(string selectedSphere, double[] curveDataset, double startFrequency, double endFrequency, int pulseform)
        {
            try
            {
                
                _pulseForm = pulseform;
                var sampleSets = new List<SampleSet>();
                // The starting min and max are set so far out that the first sample overwrites
                // both.
                _sphereSampleSet = new SampleSet { CurveValues = new List<Sample>(), MinIndex = startFrequency / 1000, MaxIndex = endFrequency / 1000, MinValue = 999999, MaxValue = -999999 };
                _maxDevUSampleSet = new SampleSet { CurveValues = new List<Sample>(), MinIndex = startFrequency / 1000, MaxIndex = endFrequency / 1000 };
                _maxDevLSampleSet = new SampleSet { CurveValues = new List<Sample>(), MinIndex = startFrequency / 1000, MaxIndex = endFrequency / 1000 };
                // This return comes after all three fields have already been replaced with empty
                // sets, and nothing is published.
                if (Math.Abs(_sphereSampleSet.MaxIndex - _sphereSampleSet.MinIndex - 0) < 1e-12)
                {
                    return; 
                }

                var deltaSamples = _sphereSampleSet.MaxIndex - _sphereSampleSet.MinIndex;
                for (var i = 0; i < curveDataset.Length; i++)
                {
                    var tSValue = curveDataset[i];
                    var valueY = i * deltaSamples / curveDataset.Length + _sphereSampleSet.MinIndex;
                    _sphereSampleSet.CurveValues.Add(new Sample(tSValue, valueY));   
                    // Above zero, each limit point is the sphere value shifted by ±MaxDeviation.
                    if (pulseform > 0)
                    {
                        _maxDevUSampleSet.CurveValues.Add(new Sample(tSValue + MaxDeviation, valueY));
                        _maxDevLSampleSet.CurveValues.Add(new Sample(tSValue - MaxDeviation, valueY));
                    }
                    else
                    {
                        // Otherwise the limits are flat at the middle element ±MaxDeviation. For
                        // example, 5 points use index 2, and with MaxDeviation 3 and a value of
                        // -40 the limits are -37 and -43.
                        var tsValueCenter = curveDataset[curveDataset.Length / 2];
                        _maxDevUSampleSet.CurveValues.Add(new Sample(tsValueCenter + MaxDeviation, valueY));
                        _maxDevLSampleSet.CurveValues.Add(new Sample(tsValueCenter - MaxDeviation, valueY));
                    }
                    if (_sphereSampleSet.MinValue > tSValue)
                        _sphereSampleSet.MinValue = tSValue;
                    if (_sphereSampleSet.MaxValue < tSValue)
                        _sphereSampleSet.MaxValue = tSValue;
                }
                
                sampleSets.Add(_sphereSampleSet);
                _sphereSampleSet.IndexUnit = "kHz";
                _sphereSampleSet.ValueUnit = "dB";
                _maxDevUSampleSet.IndexUnit = _sphereSampleSet.IndexUnit;
                _maxDevUSampleSet.ValueUnit = _sphereSampleSet.ValueUnit;
                _maxDevLSampleSet.IndexUnit = _sphereSampleSet.IndexUnit;
                _maxDevLSampleSet.ValueUnit = _sphereSampleSet.ValueUnit;
                 
                _sphereSampleSet.NameId = selectedSphere; 
                _maxDevUSampleSet.NameId = @"Upper deviation limit";
                _maxDevLSampleSet.NameId = @"Lower deviation limit";
                               
                // The raw extremes are kept so RedrawMaxDeviation can recompute the padding when
                // MaxDeviation changes.
                _sphereMinValue = _sphereSampleSet.MinValue;
                _sphereMaxValue = _sphereSampleSet.MaxValue;
                // The y range is padded by MaxDeviation plus 4 on each side, so the limit curves
                // fit. For example, raw values -42 to -38 with deviation 3 give -49 to -31.
                _sphereSampleSet.MinValue = _sphereMinValue - MaxDeviation - 4;
                _sphereSampleSet.MaxValue = _sphereMaxValue + MaxDeviation + 4;
                
                _maxDevUSampleSet.MinValue = _sphereSampleSet.MinValue;
                _maxDevUSampleSet.MaxValue = _sphereSampleSet.MaxValue;
                // Both limit sets are given the same PreferredColor.
                _maxDevUSampleSet.PreferredColor = 4;
                sampleSets.Add(_maxDevUSampleSet);
                
                _maxDevLSampleSet.MinValue = _sphereSampleSet.MinValue;
                _maxDevLSampleSet.MaxValue = _sphereSampleSet.MaxValue;
                _maxDevLSampleSet.PreferredColor = 4;
                sampleSets.Add(_maxDevLSampleSet);

                // _sampleSets is not changed here; it picks up the new reference sets at the next
                // ping start or row selection.
                SampleDataSets = new SampleDataSets(sampleSets);
            }
            catch (Exception e)
            {
                MsgLog.LogMaintenanceMessage("FrequencyResponseViewModel:Exception in AddSphere. " + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds both limit sets for the current MaxDeviation, reusing them if they exist, and
        /// refreshes the padded y range of all three reference sets. It reads _sphereSampleSet
        /// without a null check; the MaxDeviation setter only calls it when a sphere is loaded.
        /// </summary>
        private void RedrawMaxDeviation()
        {
            try
            {
                List<SampleSet> sampleSets = new List<SampleSet>();
                if (_maxDevUSampleSet == null)
                {
                    _maxDevUSampleSet = new SampleSet {CurveValues = new List<Sample>(), MinIndex = _sphereSampleSet.MinIndex, MaxIndex = _sphereSampleSet.MaxIndex, MinValue = _sphereMinValue - MaxDeviation - 4, MaxValue = _sphereMaxValue + MaxDeviation + 4, NameId = @"Upper deviation limit"};
                }
                else
                {
                    _maxDevUSampleSet.CurveValues.Clear();
                }
                if (_maxDevLSampleSet == null)
                {
                    _maxDevLSampleSet = new SampleSet { CurveValues = new List<Sample>(), MinIndex = _sphereSampleSet.MinIndex, MaxIndex = _sphereSampleSet.MaxIndex, MinValue = _sphereMinValue - MaxDeviation - 4, MaxValue = _sphereMaxValue + MaxDeviation + 4, NameId = @"Lower deviation limit" };
                }
                else
                {
                    _maxDevLSampleSet.CurveValues.Clear();
                }
                // Recomputed from the saved raw extremes, so repeated changes do not add padding
                // on top of padding.
                _sphereSampleSet.MinValue = _sphereMinValue - MaxDeviation - 4;
                _sphereSampleSet.MaxValue = _sphereMaxValue + MaxDeviation + 4;
                _maxDevLSampleSet.MinValue = _sphereSampleSet.MinValue;
                _maxDevLSampleSet.MaxValue = _sphereSampleSet.MaxValue;
                _maxDevUSampleSet.MinValue = _sphereSampleSet.MinValue;
                _maxDevUSampleSet.MaxValue = _sphereSampleSet.MaxValue;
                if (_pulseForm > 0)
                {
                    // This keeps the same shape as AddSphere for pulseform above zero: one limit
                    // point per sphere point.
                    foreach (var tsValues in _sphereSampleSet.CurveValues)
                    {
                        _maxDevUSampleSet.CurveValues.Add(new Sample( tsValues.SampleValue + MaxDeviation, tsValues.SampleIndex));
                        _maxDevLSampleSet.CurveValues.Add(new Sample( tsValues.SampleValue - MaxDeviation, tsValues.SampleIndex));
                    }
                }
                else
                {
                    // The flat case is drawn with only two points, at MinIndex and MaxIndex,
                    // rather than one per sample as in AddSphere. An empty sphere curve leaves
                    // both limits empty.
                    if (_sphereSampleSet.CurveValues.Count > 0)
                    {
                        var tsValueCenter = _sphereSampleSet.CurveValues[_sphereSampleSet.CurveValues.Count / 2];
                        _maxDevUSampleSet.CurveValues.Add(new Sample(tsValueCenter.SampleValue + MaxDeviation, _maxDevUSampleSet.MinIndex));
                        _maxDevLSampleSet.CurveValues.Add(new Sample(tsValueCenter.SampleValue - MaxDeviation, _maxDevLSampleSet.MinIndex));
                        _maxDevUSampleSet.CurveValues.Add(new Sample(tsValueCenter.SampleValue + MaxDeviation, _maxDevUSampleSet.MaxIndex));
                        _maxDevLSampleSet.CurveValues.Add(new Sample(tsValueCenter.SampleValue - MaxDeviation, _maxDevLSampleSet.MaxIndex));
                    }
                }

                sampleSets.Add(_sphereSampleSet);
                sampleSets.Add(_maxDevUSampleSet);
                sampleSets.Add(_maxDevLSampleSet);
                // Only the three reference sets are published here; target sets still held in
                // _sampleSets are not included.
                SampleDataSets = new SampleDataSets(sampleSets);
            }
            catch (Exception e)
            {
                MsgLog.LogMaintenanceMessage("FrequencyResponseViewModel:Exception in RedrawMaxDeviation. " + e.Message);
            }
        }

        public double MaxDeviation
        {
            get { return _maxDeviation; }

            set
            {
                // A change of 0.05 or less is ignored and not stored. For example, 3 to 3.04
                // leaves 3, while 3 to 3.1 stores 3.1 and redraws.
                if (Math.Abs(_maxDeviation - value) > 0.05)
                {
                    _maxDeviation = value;
                    if (_sphereSampleSet != null) //if in active mode.
                        RedrawMaxDeviation();
                }
            }
        }
              
        /// <summary>
        /// Marker width in Hz. It stays 0 until ConnectSubscriber sets it, and at 0 both marker
        /// points share one frequency.
        /// </summary>
        internal double Band { get; set; }

        /// <summary>
        /// Publishes null, so listeners to SampleDataSets must handle a null value after closing.
        /// </summary>
        public void Close()
        {
            _sampleSets.Clear();
            SampleDataSets =null;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given property name when there is at least one
        /// subscriber.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}

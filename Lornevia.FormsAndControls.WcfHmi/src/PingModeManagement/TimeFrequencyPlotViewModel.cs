/*
 * Supplies the time-frequency plot with one record per ping from the ping administration service.
 * On acquiring services it subscribes, fetches the current transmit delays and rebuilds
 * PingDataList. Later delay updates from the service go through the application dispatcher and
 * rebuild the list again. Each rebuild pushes margins and fixed 65 to 105 kHz frequency bounds to
 * the TimeFrequencyPlot control, redraws it and recomputes the time axis maximum used by
 * SampleDataSets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;


namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// This is the plot record for one ping. The drawing code treats Frequency and Bandwidth as Hz
    /// and Duration and TxDelay as seconds, and converts them to kHz and ms for display.
    /// </summary>
    public class PingTfpd
    {
        public string PingName;
        public double Frequency;
        public double Duration;
        public double TxDelay;
        public double Bandwidth;
    }
    public class TimeFrequencyPlotViewModel : FormViewModel, IPingAdministrationServiceClient
    {
        private readonly TimeFrequencyPlot _parent;
        private IPingAdministration _pingAdm;

        /// <summary>
        /// These are the fixed frequency axis bounds in Hz. They are passed to the plot and shown
        /// in kHz by SampleDataSets.
        /// </summary>
        private const double FMin = 65000;
        private const double FMax = 105000;
        public List<PingTfpd> PingDataList { get; } = new List<PingTfpd>();

        public int CurvesMarginLeft { get; } = 10; // should always be less than ledgend margin
        public int CurvesMarginBottom { get; } = 10;

        /// <summary>
        /// The plot subtracts CanvasMargin minus CurvesMargin, 50 - 10 = 40, from each canvas
        /// dimension.
        /// </summary>
        public int CanvasMarginLeft { get; } = 50;
        public int CanvasMarginBottom { get; } = 50;

        public TimeFrequencyPlotViewModel(TimeFrequencyPlot parent)
        {
            HelpId = "TimeFrequencyPlot";
            ApplyButtonVisibility = Visibility.Collapsed;
            OkButtonVisibility = Visibility.Collapsed;
            CancelButtonName = "Close";
            _parent = parent;
            FrequencyUnit = new NonConvertUnit("kHz", "F0");
            TimeUnit = new NonConvertUnit("ms", "F0");
        }

        public IEngineeringUnitDisplayValue FrequencyUnit { get; }
        public IEngineeringUnitDisplayValue TimeUnit { get; }
        public double TimeMinMs { get; }
        public double TimeMaxMs { get; set; }

        public SampleDataSets SampleDataSets
        {
            get
            {
                // Each read builds a new axis description with no curve points: time runs from
                // TimeMinMs to TimeMaxMs in ms, and frequency from 65 to 105 kHz.
                var sampleDataSet = new SampleSet()
                    {
                        CurveValues = new List<Sample>(),
                        IndexUnit = "ms",
                        ValueUnit = "kHz",
                        MinIndex = TimeMinMs,
                        MaxIndex = TimeMaxMs ,
                        MinValue = FMin/1000.0,
                        MaxValue = FMax/1000.0,
                        NameId = ""
                    };
                return new SampleDataSets(new List<SampleSet>() { sampleDataSet}); 
            }        
        }

        protected override void AcquireServices(IServiceProvider serviceProvider, object[] parameters)
        {
            base.AcquireServices(serviceProvider, parameters);

            _pingAdm = (IPingAdministration) serviceProvider.GetService(typeof(IPingAdministration));
            // Without the service nothing is subscribed and the list stays empty.
            if (_pingAdm == null)
                return;

            _pingAdm.SubscribePingAdministration(this);
            UpdatePingDataList(_pingAdm.GetPingTxDelays());
        }

        protected override void ReleaseServices()
        {
            _pingAdm?.UnsubscribePingAdministration(this);
            base.ReleaseServices();
        }

        private void UpdatePingDataList(PingTxDelay[] pingTxDelays)
        {
            // A null array leaves the list and the plot as they were. An empty array clears the
            // list and still redraws.
            if (pingTxDelays == null)
                return;

            PingDataList.Clear();
            double maxTime = 0;
            if (pingTxDelays.Length > 0)
            {
                foreach (var pingTxDelay in pingTxDelays)
                {
                    var pingData = new PingTfpd
                        {
                            PingName = pingTxDelay.PingName,
                            Frequency = pingTxDelay.Frequency,
                            TxDelay = pingTxDelay.TxDelay,
                            Duration = pingTxDelay.PulseDuration,
                            Bandwidth = pingTxDelay.PulseBandwidth
                        };
                    PingDataList.Add(pingData);
                    if (pingData.TxDelay + pingData.Duration > maxTime)
                        maxTime = pingData.TxDelay + pingData.Duration;
                }
            }

            // The margins and bounds are set before UpdateGraph because DrawBar and SetScaleAuto
            // read them.
            _parent.LeftMargin = CanvasMarginLeft - CurvesMarginLeft;
            _parent.BottomMargin = CanvasMarginBottom - CurvesMarginBottom;
            _parent.FMax = FMax;
            _parent.FMin = FMin;
            _parent.UpdateGraph();

            // This is the latest end time in ms plus 1, truncated: an end at 0.0123 s gives 13.
            TimeMaxMs = (int) (maxTime*1000.0 + 1.0);
            Notify("TimeMax_ms");
            Notify("TimeMin_ms");
            Notify("SampleDataSets");
        }

        #region IPingAdministrationServiceClient Members
        public void NotifyPingTxConfigurationUpdated(PingTxConfigurations pingTxConfigurations, string hint)
        {
        }

        public void NotifyAvailableFansUpdated(string[] availableFans)
        {
        }

        public void NotifyTxDelaysUpdated(PingTxDelay[] pingTxDelays)
        {
            // The rebuild touches the view, so it is routed through the application dispatcher
            // when there is one.
            InvokeAsynchronouslyIfRequired(() =>
                {
                    UpdatePingDataList(pingTxDelays);
                });
        }
        #endregion

        #region dispatcher management
        private void InvokeAsynchronouslyIfRequired(Action codeToExecute)
        {
            // With no WPF Application there is no dispatcher, so the action runs inline.
            if(CurrentDispatcher == null)
            {
                codeToExecute();
                return;
            }

            CurrentDispatcher.InvokeAsynchronouslyIfRequired(codeToExecute);
        }

        protected Dispatcher CurrentDispatcher
        {
            get
            {
                // This returns null when no WPF Application exists.
                if (Application.Current == null) return null;
                return Application.Current.Dispatcher;
            }
        }
        #endregion
    }
 }

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lornevia.CommonAndInterfaces.Interfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ProcessingManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.EchoSounderProcessing.Calibration;
using Lornevia.FormsAndControls.CommonWpfControls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.Calibration.CalibrationEK80
{
    /// <summary>
    /// The EK80 calibration page (CalibrationView in LorneviaForm): collects the single targets of the
    /// chosen channel from the target subscriber and shows their frequency response against the
    /// reference sphere; the channel's transducer, pulse and beam parameters come from the
    /// transceiver manager through the parameter server. OK or Apply runs the WBT calibration on the
    /// targets and writes its results to the calibration report and the transducer calibration file,
    /// reporting Progress.
    /// </summary>
    public class CalibrationFormControlViewModel : FormControlViewModel, ICalibrationFormControlViewModel, ICalculationProgressObserver
    {
        private readonly FrequencyResponseViewModel _frequencyResponse = new FrequencyResponseViewModel();
        private readonly XmlDataStorage _xmlDataStorage;
        private readonly TrListCalibrationHandler _trListCalibrationHandler = new TrListCalibrationHandler();
        private ISphereCalculations _sphereCalculations;
        private ISphere _sphere;
        private SingleTargetData _selectedTarget;
        private int _progress;
        private ParameterProxySet _channelParameters;

        public CalibrationFormControlViewModel(IFormService formService) : base(formService)
        {
            HelpId = "Calibration";
            _xmlDataStorage = new XmlDataStorage(this);
            _frequencyResponse.ConnectSubscriber(TargetSubscriber);
            _frequencyResponse.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
            TargetSubscriber.NewSingleTarget += target => Targets.Add(target);
        }

        /// <summary> The single targets of the chosen channel </summary>
        public TargetSubscriber TargetSubscriber { get; } = new TargetSubscriber();

        /// <summary> The settings the calibration runs with, as the report and the calibration file take them </summary>
        public CalibrationParameters Parameters { get; } = new CalibrationParameters();

        public ObservableCollection<SingleTargetData> Targets { get; } = new ObservableCollection<SingleTargetData>();

        public List<string> SphereNames { get; private set; }

        /// <summary> The sphere curve, its deviation limits and the targets' curves or markers </summary>
        public SampleDataSets SampleDataSets { get { return _frequencyResponse.SampleDataSets; } }

        public string ChannelId
        {
            get { return Parameters.ChannelName; }
            set { Parameters.ChannelName = value; OpenChannel(); OnPropertyChanged("ChannelId"); }
        }

        /// <summary> The report's file name, referenced from the transducer calibration file </summary>
        public string FileName
        {
            get { return Parameters.FileName; }
            set { Parameters.FileName = value; HasChanges = true; }
        }

        public string Description
        {
            get { return Parameters.Description; }
            set { Parameters.Description = value; HasChanges = true; }
        }

        /// <summary> Selecting a target shows only its response over the sphere </summary>
        public SingleTargetData SelectedTarget
        {
            get { return _selectedTarget; }
            set
            {
                _selectedTarget = value;
                if (value != null)
                    _frequencyResponse.TargetListContext_NewTargetSelected(value);
                OnPropertyChanged("SelectedTarget");
            }
        }

        /// <summary> The reference sphere from the sphere list; its TS response is drawn with the deviation limits </summary>
        public string SelectedSphere
        {
            get { return Parameters.ReferenceTargetSphereName; }
            set
            {
                _sphere = _sphereCalculations != null ? _sphereCalculations.GetSphere(value) : null;
                if (_sphere != null)
                {
                    Parameters.ReferenceTargetSphereName = value;
                    Parameters.ReferenceTargetSphereValues = _sphere.FrequencyResponse;
                    Parameters.StartFrequency = _sphere.FrequencyResponseStartFrequency;
                    Parameters.EndFrequency = _sphere.FrequencyResponseEndFrequency;
                    Parameters.LongitudinalSoundSpeed = _sphere.LongitudinalSoundSpeed;
                    Parameters.TransversalSoundSpeed = _sphere.TransversalSoundSpeed;
                    Parameters.Diameter = _sphere.Diameter;
                    Parameters.Density = _sphere.Density;
                    _frequencyResponse.AddSphere(value, _sphere.FrequencyResponse, _sphere.FrequencyResponseStartFrequency, _sphere.FrequencyResponseEndFrequency, Parameters.PulseForm);
                }
                OnPropertyChanged("SelectedSphere");
            }
        }

        /// <summary> The allowed TS deviation from the sphere [dB] </summary>
        public double MaxDeviation
        {
            get { return _frequencyResponse.MaxDeviation; }
            set { _frequencyResponse.MaxDeviation = value; Parameters.TsDeviation = _frequencyResponse.MaxDeviation; }
        }

        /// <summary> The spacing of the calibrated frequencies [Hz] </summary>
        public double CalibrationFrequencySpacing { get; set; }

        /// <summary> Progress of the calibration and of writing the report [%] </summary>
        public int Progress
        {
            get { return _progress; }
            set { _progress = value; OnPropertyChanged("Progress"); }
        }

        public void NotifyCalculationProgressObserver(int progress)
        {
            Progress = progress;
        }

        public override void OnAcquireServices(object[] parameters)
        {
            _sphereCalculations = LocateService<ISphereCalculations>();
            if (_sphereCalculations != null)
                SphereNames = _sphereCalculations.GetListOfSphereNames();
            Parameters.TsDeviation = MaxDeviation;
            OpenChannel();
            base.OnAcquireServices(parameters);
        }

        public override void OnReleaseServices()
        {
            CloseChannel();
            _frequencyResponse.Close();
            base.OnReleaseServices();
        }

        /// <summary>
        /// With services and a channel: reads the channel's parameters as "TransceiverMgr/channel/name",
        /// each into Parameters as its value arrives; its pulse form (re)opens the subscription to the
        /// channel's single targets. A channel that does not exist sends none and leaves Parameters
        /// unset.
        /// </summary>
        private void OpenChannel()
        {
            CloseChannel();
            if (ServiceProvider == null || string.IsNullOrEmpty(ChannelId))
                return;
            _channelParameters = new ParameterProxySet(ParameterSet.Server);
            ReadChannelParameter(EKText.TransducerNameString, value => Parameters.TransducerName = (string)value);
            ReadChannelParameter(EKText.TransducerString + EKText.SerialNumberString, value => Parameters.TransducerSerialNo = value.ToString());
            ReadChannelParameter(EKText.GainString, value => Parameters.NominalGainArray = new[] { (double)value });
            ReadChannelParameter(EKText.BeamWidthAlongshipString, value => Parameters.BeamWidthAlongshipArray = new[] { (double)value });
            ReadChannelParameter(EKText.BeamWidthAthwartshipString, value => Parameters.BeamWidthAthwartshipArray = new[] { (double)value });
            ReadChannelParameter(EKText.AngleOffsetAlongshipString, value => Parameters.BeamOffsetAlongshipArray = new[] { (double)value });
            ReadChannelParameter(EKText.AngleOffsetAthwartshipString, value => Parameters.BeamOffsetAthwartshipArray = new[] { (double)value });
            ReadChannelParameter(EKText.EquivalentBeamAngleString, value => Parameters.NominalEquivalentBeamAngle = (double)value);
            ReadChannelParameter(EKText.PulseFormString, value =>
            {
                Parameters.PulseForm = (int)value;
                TargetSubscriber.Subscribe(LocateService<IProcessingManager>() as IProcessedDataPublisher, ChannelId, Parameters.PulseForm);
            });
            _channelParameters.Subscribe(FormViewModel.ServerApplicationPrefix);
        }

        private void ReadChannelParameter(string name, Action<object> read)
        {
            var parameter = new ParameterProxy(EKText.TransceiverMgrString + "/" + ChannelId + "/" + name);
            parameter.ValueChangeEvent += (sender, e) => read(e.parameterValue);
            _channelParameters.Add(parameter);
        }

        private void CloseChannel()
        {
            TargetSubscriber.Close();
            if (_channelParameters != null)
                _channelParameters.Terminate();
            _channelParameters = null;
        }

        /// <summary>
        /// Calibrates on the collected targets against the sphere with the nominal beam (first
        /// frequency), writes the report under the data folder's Calibration folder and, when it is
        /// written, puts the new gains into ConfigSettings\TrList_calibration.xml.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            try
            {
                List<WBTCalibrationResult> results;
                using (var calibration = new WBTCalibration(_sphere, Parameters.PulseForm, this, 0.0))
                {
                    results = calibration.PerformCalibration(Targets, Parameters.BeamWidthAlongshipArray[0], Parameters.BeamWidthAthwartshipArray[0],
                        Parameters.BeamOffsetAlongshipArray[0], Parameters.BeamOffsetAthwartshipArray[0], CalibrationFrequencySpacing, Parameters.NominalEquivalentBeamAngle);
                }
                if (_xmlDataStorage.GenerateCalibrationReport(ApplicationProperties.ApplicationDataRootPath + @"\Calibration", Parameters.FileName, Parameters, Targets, results))
                {
                    _trListCalibrationHandler.UpdateTrListCalibration(ApplicationProperties.ApplicationDataRootPath + @"\ConfigSettings\TrList_calibration.xml", Parameters, results);
                }
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("Calibration failed", e, MessageType.Error, true);
            }
            return base.OnAcceptChanges();
        }
    }
}

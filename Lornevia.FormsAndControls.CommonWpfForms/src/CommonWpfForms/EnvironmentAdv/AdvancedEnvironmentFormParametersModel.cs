/*
 * Wraps ownship environment-data parameters (water quality, salinity, acidity, temperature, sound
 * speed and its sources, depth and latitude for calculations, sound speed profiles) and a transmit
 * frequency in proxies, and exposes them as properties to a WPF form. Initialize binds each proxy
 * to a path, groups them in one ParameterProxySet, subscribes it and hooks the proxies' change
 * events; Terminate detaches handlers and tears the set down. Reads go straight to the proxies,
 * writes go through SetValue or SetValueByTime, and ApplyChanges calls AcceptChanges on the set.
 * Incoming changes become calls on public delegates, and FullCircle changes also refresh min/max
 * bounds cached in plain fields. ParameterServer and ServerApplicationPrefix have to be set before
 * Initialize, and a change that arrives while its callback is null is not forwarded.
 */
#region Using directives

using System;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using EKDefinitions = Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

#endregion

namespace Lornevia.FormsAndControls.CommonWpfForms.EnvironmentAdv
{
    /// <summary>
    /// Holds two kinds of state: server-backed values read live from the proxies, and min/max
    /// bounds cached locally that change only when a FullCircle change arrives or a setter writes
    /// them.
    /// </summary>
    internal class AdvancedEnvironmentFormParametersModel
    {
        /// <summary>
        /// Each proxy is created with the object but gets its path only when Initialize calls its
        /// Initialize, whose result is what is added to ParameterSet.
        /// </summary>
        private readonly IntParameterProxy _waterQuality = new IntParameterProxy();
        private readonly DoubleParameterProxy _salinity = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _acidity = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _soundSpeed = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _temperature = new DoubleParameterProxy();
        private readonly StringParameterProxy _soundSpeedSource = new StringParameterProxy();
        private readonly DoubleParameterProxy _depthForCalculations = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _latitudeForCalculations = new DoubleParameterProxy();
        private readonly StringParameterProxy _soundSpeedTransducerSource = new StringParameterProxy();    
        private readonly DoubleParameterProxy _soundSpeedTransducer = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _soundSpeedTransducerProfileMaxDifference = new DoubleParameterProxy();    
        /// <summary>
        /// Bound to a ping mode manager path rather than the ownship prefix, and only when
        /// Initialize receives a non-null manager.
        /// </summary>
        private readonly DoubleParameterProxy _txFrequency = new DoubleParameterProxy();
        private readonly StringParameterProxy _temperatureSource = new StringParameterProxy();

        /// <summary>
        /// The live-recording profile has no property here and reaches callers only through
        /// NotifyProfileUnderRecordingChanged.
        /// </summary>
        private readonly DoubleArrayParameterProxy _soundProfile = new DoubleArrayParameterProxy();
        private readonly DoubleArrayParameterProxy _soundProfileUnderRecording = new DoubleArrayParameterProxy();

        /// <summary>
        /// Created in Initialize and set back to null by a full Terminate, so ApplyChanges only
        /// works between the two.
        /// </summary>
        protected ParameterProxySet ParameterSet;
        /// <summary>
        /// Must be assigned before Initialize, which hands it to the new ParameterProxySet.
        /// </summary>
        internal IParameterServerDN ParameterServer { get; set; }

        /// <summary>
        /// The string is the name of a property on this class, for example
        /// "SoundSpeedTransducerProbeMaxDifference" for the proxy in
        /// _soundSpeedTransducerProfileMaxDifference; the bool is args.IsLocalChange except where a
        /// handler passes false.
        /// </summary>
        public Action<string, bool> NotifyParameterChanged;
        public Action<double[]> NotifyProfileUnderRecordingChanged; 
        public Action<string> NotifyTransduceSoundSpeedSourceChanged;
        public Action<string> NotifySoundSpeedSourceChanged;
        public Action NotifyParameterStateChanged;
        public Action<double> NotifyTxFrequencyChanged;
        public Action<int> NotifyWaterQualityChanged;
        public Action<string> NotifyTemperatureSourceChanged;
        public Action<double[]> NotifySoundProfileChanged;
        /// <summary>
        /// Passed to ParameterSet.Subscribe near the end of Initialize.
        /// </summary>
        internal string ServerApplicationPrefix { get; set; }

        /// <summary>
        /// Order matters: the set is built on ParameterServer, all proxies are bound and added, the
        /// set is subscribed, and only then are the state and value handlers attached. A second
        /// call builds a new set over the same proxies and adds each handler again, so each would
        /// then run twice per change.
        /// </summary>
        internal void Initialize(IPingModeManager pingModeManager)
        {
            ParameterSet = new ParameterProxySet(ParameterServer);
            // Prefix shared by the environment parameters: the two names joined by a slash and
            // ended with one, so each parameter name below is appended directly.
            string ownship = string.Format("{0}/{1}/", EKDefinitions.EKText.OwnShipString, EKDefinitions.EKText.EnvironmentDataString);
            // Only the manager name is followed by a slash; SPString and FrequencyTxString are
            // concatenated with no separator.
            string txfreq = ParameterText.PingModeManager.PingModeManagerString + "/" + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.FrequencyTxString;
            ParameterSet.Add(_waterQuality.Initialize(ownship + EKDefinitions.EKText.WaterQualityString));
            ParameterSet.Add(_salinity.Initialize(ownship + EKDefinitions.EKText.SalinityString));
            ParameterSet.Add(_acidity.Initialize(ownship + EKDefinitions.EKText.AcidityString));
            ParameterSet.Add(_soundSpeed.Initialize(ownship + EKDefinitions.EKText.SoundVelocityString));
            ParameterSet.Add(_temperature.Initialize(ownship + EKDefinitions.EKText.TemperatureString));
            ParameterSet.Add(_soundSpeedSource.Initialize(ownship + EKDefinitions.EKText.SoundVelocitySourceString));
            ParameterSet.Add(_soundSpeedTransducerSource.Initialize(ownship + EKDefinitions.EKText.SoundVelocityTransducerSourceString));
            ParameterSet.Add(_soundSpeedTransducerProfileMaxDifference.Initialize(ownship + EKDefinitions.EKText.SVTransducerProfileMaxDifferenceString));
            ParameterSet.Add(_soundSpeedTransducer.Initialize(ownship + EKDefinitions.EKText.SoundVelocityTransducerString));
            ParameterSet.Add(_soundProfile.Initialize(ownship + EKDefinitions.EKText.SoundVelocityProfileString));
            ParameterSet.Add(_depthForCalculations.Initialize(ownship + EKDefinitions.EKText.DepthForCalculationsString));
            ParameterSet.Add(_temperatureSource.Initialize(ownship + EKDefinitions.EKText.TemperatureSourceString));
            ParameterSet.Add(_latitudeForCalculations.Initialize(ownship + EKDefinitions.EKText.LatitudeForCalculationsString));

            // The manager is used only as a presence check; without it the frequency proxy is
            // never bound or added, though AttachParameterEvents still hooks its event.
            if (pingModeManager != null)
            {
                ParameterSet.Add(_txFrequency.Initialize(txfreq));
            }
            ParameterSet.Add(_soundProfileUnderRecording.Initialize(ownship + EKDefinitions.EKText.SoundVelocityProfileLiveRecordingString));
            ParameterSet.Subscribe(ServerApplicationPrefix);
            // Hooked after Subscribe, so any StateChanged raised inside Subscribe itself reaches
            // no handler here.
            ParameterSet.StateChanged += ParamSetStateChanged;
            AttachParameterEvents();
        }

        /// <summary>
        /// Detaching first works even if Initialize never ran, because the proxies exist from
        /// construction. A null set, or a set whose Parameters is null, ends the call early; in the
        /// second case the set is kept and the callbacks stay assigned.
        /// </summary>
        internal void Terminate()
        {
            DetachParameterEvents();
            if(ParameterSet==null)
                return;
            ParameterSet.StateChanged -= ParamSetStateChanged;
            if (ParameterSet.Parameters == null)
                return;
            // Unsubscribe runs before Terminate, then the reference is dropped so ApplyChanges can
            // no longer reach the set.
            ParameterSet.Unsubscribe();
            ParameterSet.Terminate();
            ParameterSet = null;
            // Clearing the delegates drops references to listeners; NotifyTxFrequencyChanged and
            // NotifyWaterQualityChanged are not cleared here.
            NotifyParameterChanged = null;
            NotifyProfileUnderRecordingChanged = null;
            NotifyTransduceSoundSpeedSourceChanged = null;
            NotifySoundSpeedSourceChanged = null;
            NotifyParameterStateChanged = null;
            NotifyTemperatureSourceChanged = null;
            NotifySoundProfileChanged = null;
        }

        internal double Temperature
        {
            get { return _temperature.GetValue(); }
            // Numeric values are written with SetValueByTime, while water quality, the source
            // strings and the max-difference value use SetValue.
            set { _temperature.SetValueByTime(value); }
        }

        /// <summary>
        /// Cached bound, not a server parameter: filled by TemperatureChanged on a FullCircle
        /// change and otherwise only by this setter.
        /// </summary>
        private double _temperatureMin;
        internal double TemperatureMin
        {
            get { return _temperatureMin; }
            set {_temperatureMin = value; }
        }

        private double _temperatureMax;
        internal double TemperatureMax
        {
            get { return _temperatureMax; }
            set { _temperatureMax = value; }
        }

        internal int WaterQuality
        {
            get { return _waterQuality.GetValue(); }
            set
            {
                // A positive water quality with salinity still at zero seeds a 30 to 35 range and
                // sets salinity to the top of it. Fresh water (zero) resets salinity to zero; a
                // positive quality with salinity already set keeps it.
                if (value > 0 &&
                    (_salinity.GetValue() < Double.Epsilon))
                {
                    // Example: setting 2 while salinity reads 0.0 gives SalinityMin 30,
                    // SalinityMax 35 and Salinity 35; with salinity at 32.5 the block is skipped
                    // and 32.5 stays. Comparing against Double.Epsilon treats zero and any
                    // negative salinity as unset.
                    SalinityMax = 35;
                    SalinityMin = 30;
                    Salinity = SalinityMax;
                }
                else if (value <= 0)
                {
                    // Any value at or below zero, negatives included, takes this branch and writes
                    // salinity 0 while leaving SalinityMin and SalinityMax unchanged.
                    Salinity = 0;
                }
                // Written after any salinity adjustment above, so the salinity write is issued
                // first.
                _waterQuality.SetValue(value);
            }
        }

        internal double Salinity
        {
            get { return _salinity.GetValue(); }
            set { _salinity.SetValueByTime(value); }
        }

        /// <summary>
        /// Filled from FullCircle changes in SalinityChanged, and also written directly with 30 and
        /// 35 by the WaterQuality setter.
        /// </summary>
        private double _salinityMin;
        internal double SalinityMin
        {
            get { return _salinityMin; }
            set { _salinityMin = value; }
        }

        private double _salinityMax;
        internal double SalinityMax
        {
            get { return _salinityMax; }
            set { _salinityMax = value; }
        }

        internal double Acidity
        {
            get { return _acidity.GetValue(); }
            set { _acidity.SetValueByTime(value); }
        }

        /// <summary>
        /// Filled only by AcidityChanged on a FullCircle change or by this setter.
        /// </summary>
        private double _acidityMin;
        internal double AcidityMin
        {
            get { return _acidityMin; }
            set { _acidityMin = value; }
        }

        private double _acidityMax;
        internal double AcidityMax
        {
            get { return _acidityMax; }
            set { _acidityMax = value; }
        }

        internal double SoundSpeed
        {
            get { return _soundSpeed.GetValue(); }
            set { _soundSpeed.SetValueByTime(value); }
        }

        internal double DepthForCalculations
        {
            get { return _depthForCalculations.GetValue(); }
            set { _depthForCalculations.SetValueByTime(value); }
        }

        /// <summary>
        /// Depth and latitude bounds are cached by their handlers even when no
        /// NotifyParameterChanged listener is set.
        /// </summary>
        private double _depthMax;
        internal double DepthForCalculationsMax
        {
            get { return _depthMax; }
            set { _depthMax = value; }
        }

        private double _depthMin;
        internal double DepthForCalculationsMin
        {
            get { return _depthMin; }
            set { _depthMin = value; }
        }

        internal double LatitudeForCalculations
        {
            get { return _latitudeForCalculations.GetValue(); }
            set { _latitudeForCalculations.SetValueByTime(value); }
        }

        private double _latitudeMax;
        internal double LatitudeForCalculationsMax
        {
            get { return _latitudeMax; }
            set { _latitudeMax = value; }
        }

        private double _latitudeMin;
        internal double LatitudeForCalculationsMin
        {
            get { return _latitudeMin; }
            set { _latitudeMin = value; }
        }

        /// <summary>
        /// Source strings are written with SetValue; their change handlers drop local changes, so a
        /// value set here is not echoed back through the source callbacks.
        /// </summary>
        internal string SoundSpeedSource
        {
            get { return _soundSpeedSource.GetValue(); }
            set { _soundSpeedSource.SetValue(value); }
        }

        internal string SoundSpeedTransducerSource
        {
            get { return _soundSpeedTransducerSource.GetValue(); }
            set { _soundSpeedTransducerSource.SetValue(value); }
        }

        internal double SoundSpeedTransducer
        {
            get { return _soundSpeedTransducer.GetValue(); }
            set { _soundSpeedTransducer.SetValueByTime(value); }
        }

        /// <summary>
        /// The property name differs from the field's, and the change handler announces it under
        /// this property name.
        /// </summary>
        internal double SoundSpeedTransducerProbeMaxDifference
        {
            get { return _soundSpeedTransducerProfileMaxDifference.GetValue(); }
            set { _soundSpeedTransducerProfileMaxDifference.SetValue(value); }
        }

        internal string TemperatureSource
        {
            get { return _temperatureSource.GetValue(); }
            set { _temperatureSource.SetValue(value); }
        }
        /// <summary>
        /// Write-only: the current profile reaches callers through NotifySoundProfileChanged rather
        /// than a getter.
        /// </summary>
        internal double[] SoundSpeedProfile
        {
            set { _soundProfile.SetValue(value); }
        }
        #region Parameter observers

        /// <summary>
        /// Forwards the set's StateChanged as a parameterless callback; sender and args are not
        /// passed on.
        /// </summary>
        private void ParamSetStateChanged(object sender, EventArgs args)
        { 
            if (NotifyParameterStateChanged != null)
                NotifyParameterStateChanged();
        }

        #region Attach/Detach

        /// <summary>
        /// One handler per proxy, including the frequency proxy even when Initialize did not add it
        /// to the set.
        /// </summary>
        private void AttachParameterEvents()
        {
            _waterQuality.ValueChangeEvent += WaterQualityChanged;
            _salinity.ValueChangeEvent += SalinityChanged;
            _acidity.ValueChangeEvent += AcidityChanged;
            _soundSpeed.ValueChangeEvent += SoundSpeedChanged;
            _temperature.ValueChangeEvent += TemperatureChanged;
            _soundSpeedSource.ValueChangeEvent += SoundSpeedSourceChanged;
            _soundSpeedTransducerSource.ValueChangeEvent += SoundSpeedTransducerSourceChanged;
            _depthForCalculations.ValueChangeEvent += DepthForCalculationsChanged;
            _latitudeForCalculations.ValueChangeEvent += LatitudeForCalculationsChanged;
            _soundSpeedTransducer.ValueChangeEvent += SoundSpeedTransducerChanged;
            _soundSpeedTransducerProfileMaxDifference.ValueChangeEvent += SoundSpeedTransducerProfileMaxDifferenceChanged;
            _txFrequency.ValueChangeEvent += TxFrequencyValueChangeEvent;
            _soundProfileUnderRecording.ValueChangeEvent += OnNotifyProfileUnderRecordingChanged;
            _soundProfile.ValueChangeEvent += OnNotifySoundProfileChanged;
            _temperatureSource.ValueChangeEvent += TemperatureSourceChanged;
        }
        /// <summary>
        /// The cast throws InvalidCastException if the value is not a double array; a null value
        /// passes through as null.
        /// </summary>
        private void OnNotifyProfileUnderRecordingChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyProfileUnderRecordingChanged != null)
                NotifyProfileUnderRecordingChanged((double[])args.parameterValue);
        }

        private void OnNotifySoundProfileChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifySoundProfileChanged != null)
                NotifySoundProfileChanged((double[])args.parameterValue);
        }

        /// <summary>
        /// Removing a handler that was never added has no effect, which lets Terminate call this
        /// before Initialize.
        /// </summary>
        private void DetachParameterEvents()
        {
            _waterQuality.ValueChangeEvent -= WaterQualityChanged;
            _salinity.ValueChangeEvent -= SalinityChanged;
            _acidity.ValueChangeEvent -= AcidityChanged;
            _soundSpeed.ValueChangeEvent -= SoundSpeedChanged;
            _temperature.ValueChangeEvent -= TemperatureChanged;
            _soundSpeedSource.ValueChangeEvent -= SoundSpeedSourceChanged;
            _soundSpeedTransducerSource.ValueChangeEvent -= SoundSpeedTransducerSourceChanged;
            _depthForCalculations.ValueChangeEvent -= DepthForCalculationsChanged;
            _latitudeForCalculations.ValueChangeEvent -= LatitudeForCalculationsChanged;
            _soundSpeedTransducer.ValueChangeEvent -= SoundSpeedTransducerChanged;
            _soundSpeedTransducerProfileMaxDifference.ValueChangeEvent -= SoundSpeedTransducerProfileMaxDifferenceChanged; 
            _txFrequency.ValueChangeEvent -= TxFrequencyValueChangeEvent;
            _temperatureSource.ValueChangeEvent -= TemperatureSourceChanged;
        }
        #endregion

        #region Handle parameter changes
        /// <summary>
        /// The cast unboxes, so the value must be a boxed int; the local-change flag is not checked
        /// here.
        /// </summary>
        private void WaterQualityChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyWaterQualityChanged == null)
                return;
            NotifyWaterQualityChanged((int)args.parameterValue);
        }

        /// <summary>
        /// A null NotifyParameterChanged returns before the FullCircle check, so the salinity
        /// bounds are then not cached either. On a FullCircle change the value is announced first,
        /// then the bounds read from the Maximum and Minimum attributes, each of which must hold a
        /// boxed double for the unboxing cast.
        /// </summary>
        private void SalinityChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged == null)
                return;
            NotifyParameterChanged("Salinity", args.IsLocalChange);

            if (args.changeType == ChangeType.FullCircle) 
            {
                SalinityMax = (double) (args.Attributes["Maximum"].Value);
                SalinityMin = (double) (args.Attributes["Minimum"].Value);
                NotifyParameterChanged("SalinityMax", args.IsLocalChange);
                NotifyParameterChanged("SalinityMin", args.IsLocalChange);
            }
        }

        /// <summary>
        /// Bounds are cached and announced before the value here, and the value is announced with
        /// false rather than args.IsLocalChange.
        /// </summary>
        private void AcidityChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged == null)
                return;

            if (args.changeType == ChangeType.FullCircle)
            {
                AcidityMax = (double)(args.Attributes["Maximum"].Value);
                AcidityMin = (double)(args.Attributes["Minimum"].Value);
                NotifyParameterChanged("AcidityMax", args.IsLocalChange);
                NotifyParameterChanged("AcidityMin", args.IsLocalChange);
            }
            NotifyParameterChanged("Acidity", false);
        }

        private void SoundSpeedChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged == null)
                return;
            NotifyParameterChanged("SoundSpeed", args.IsLocalChange);
        }

        /// <summary>
        /// Same pattern as salinity: nothing happens without a listener, and on FullCircle the
        /// value precedes its bounds.
        /// </summary>
        private void TemperatureChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged == null)
                return;
            NotifyParameterChanged("Temperature", args.IsLocalChange);

            if (args.changeType == ChangeType.FullCircle)
            {
                TemperatureMax = (double) (args.Attributes["Maximum"].Value);
                TemperatureMin = (double) (args.Attributes["Minimum"].Value);
                NotifyParameterChanged("TemperatureMax", args.IsLocalChange);
                NotifyParameterChanged("TemperatureMin", args.IsLocalChange);
            }
        }

        /// <summary>
        /// Local changes are dropped before the null check, so only changes made elsewhere reach
        /// the callback.
        /// </summary>
        private void SoundSpeedTransducerSourceChanged(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
                return;
            if (NotifyTransduceSoundSpeedSourceChanged != null)
                NotifyTransduceSoundSpeedSourceChanged((string)args.parameterValue);
        }

        private void SoundSpeedSourceChanged(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
                return;
            if (NotifySoundSpeedSourceChanged != null)
                NotifySoundSpeedSourceChanged((string)args.parameterValue);
        }

        /// <summary>
        /// The value is announced with false, while the bound notifications carry
        /// args.IsLocalChange.
        /// </summary>
        private void DepthForCalculationsChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged != null)
                NotifyParameterChanged("DepthForCalculations",false);

            // Unlike the other range handlers, this block runs even when NotifyParameterChanged is
            // null; the bounds are then cached without being announced.
            if (args.changeType == ChangeType.FullCircle)
            {
                DepthForCalculationsMax = (double)(args.Attributes["Maximum"].Value);
                DepthForCalculationsMin = (double)(args.Attributes["Minimum"].Value);
                if (NotifyParameterChanged != null)
                {
                    NotifyParameterChanged("DepthForCalculationsMax", args.IsLocalChange);
                    NotifyParameterChanged("DepthForCalculationsMin", args.IsLocalChange);
                }
            }
        }

        private void LatitudeForCalculationsChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged != null)
                NotifyParameterChanged("LatitudeForCalculations", false);

            // As in the depth handler, a FullCircle change with no NotifyParameterChanged callback
            // caches the bounds without announcing them.
            if (args.changeType == ChangeType.FullCircle)
            {
                LatitudeForCalculationsMax = (double)(args.Attributes["Maximum"].Value);
                LatitudeForCalculationsMin = (double)(args.Attributes["Minimum"].Value);
                if (NotifyParameterChanged != null)
                {
                    NotifyParameterChanged("LatitudeForCalculationsMax", args.IsLocalChange);
                    NotifyParameterChanged("LatitudeForCalculationsMin", args.IsLocalChange);
                }
            }
        }

        private void SoundSpeedTransducerChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged == null)
                return;
            NotifyParameterChanged("SoundSpeedTransducer", args.IsLocalChange);
        }

        private void SoundSpeedTransducerProfileMaxDifferenceChanged(object sender, ValueChangeEventArgs args)
        {
            if (NotifyParameterChanged == null)
                return;
            NotifyParameterChanged("SoundSpeedTransducerProbeMaxDifference", args.IsLocalChange);
        }

        /// <summary>
        /// Forwarded whether or not the change is local; the value must be a boxed double.
        /// </summary>
        private void TxFrequencyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (NotifyTxFrequencyChanged != null)
                NotifyTxFrequencyChanged((double)args.parameterValue);
        }

        /// <summary>
        /// As with the sound speed sources, only changes made elsewhere are forwarded.
        /// </summary>
        private void TemperatureSourceChanged(object sender, ValueChangeEventArgs args)
        {
            if (args.IsLocalChange)
                return;
            if (NotifyTemperatureSourceChanged != null)
                NotifyTemperatureSourceChanged((string)args.parameterValue);
        }

        #endregion
        #endregion

        /// <summary>
        /// Calls AcceptChanges on the set built in Initialize; ParameterSet is null before
        /// Initialize and after a full Terminate, so a call then throws NullReferenceException.
        /// </summary>
        public void ApplyChanges()
        {
            ParameterSet.AcceptChanges();
        }
    }
}

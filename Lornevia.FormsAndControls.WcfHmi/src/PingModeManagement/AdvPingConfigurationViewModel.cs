/*
 * Binds the ping-mode-manager parameters of the selected ping to WPF properties for the advanced
 * ping configuration form. OnAcquireServices must run before any bound property is read. It gives
 * each parameter proxy its storage path, registers it in ParameterSet, attaches change handlers
 * and only then calls the base acquisition. Values that arrive from storage (ValueSet) refresh the
 * bound properties and, for ranged values, their Minimum/Maximum bounds, while other change types
 * such as user edits set HasChanges. Switching the ping through SelectedPingValue first asks
 * whether pending edits are applied or rejected, and the focus strings, comb visibility, enable
 * flags and status brush are all derived from the shared proxies.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.FormsAndControls.CommonWpfControls;
using Interop = Lornevia.CommonAndInterfaces.Interop;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;



namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// Most bound properties read or write a parameter proxy directly. The range bounds and the
    /// status brush are local fields that the parameter event handlers keep up to date.
    /// </summary>
    class AdvPingConfigurationViewModel: FormControlViewModel
    {
        /// <summary>
        /// Only sets identity and help data here; no proxy is initialized yet, so nothing that
        /// reads a proxy may be bound before OnAcquireServices runs.
        /// </summary>
        public AdvPingConfigurationViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "AdvancedPingConfiguration";
            Name = "AdvPingConfigurationViewModel";
            UseKeyboard = false;
        }


        public override void OnReleaseServices()
        {
            base.OnReleaseServices();
        }


        /// <summary>
        /// The order matters: proxies are initialized and registered, handlers are attached and
        /// adapters are built before base.OnAcquireServices is called. PulseBandWidth and
        /// PulseDuration stay null until this method has run.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            // Each per-ping path below is this prefix plus SPString plus a field name, for example
            // prefix + SPString + "Name" for the ping selection itself.
            String pingModeManager = ParameterText.PingModeManager.PingModeManagerString + "/";

            // Each initialized proxy goes into ParameterSet, which is the set that
            // ParameterSet.RejectChanges rolls back when the user discards edits while switching
            // pings.
            ParameterSet.Add(_selectedPing.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + "Name"));
            ParameterSet.Add(_pulseForm.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.PulseFormString));
            ParameterSet.Add(_parentArray.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + "ParentArray"));
            ParameterSet.Add(_pulseBandW.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.PulseBandWidthString));
            ParameterSet.Add(_pulseDuration.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.PulseDurationString));
            ParameterSet.Add(_tapering.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.TaperingString));
            ParameterSet.Add(_decimation.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.RxBeamDecimationFactorString));
            ParameterSet.Add(_frequency.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.FrequencyTxString));
            ParameterSet.Add(_bottomProfiling.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.BottomProfilingString));
            ParameterSet.Add(_horizontalTxWeighting.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.HorizontalTxWeightingString));
            ParameterSet.Add(_verticalTxWeighting.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.VerticalTxWeightingString));
            ParameterSet.Add(_horizontalTxBw.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.HorizontalBWString));
            ParameterSet.Add(_verticalTxBw.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.VerticalBWString));
            ParameterSet.Add(_horizontalTxDesc.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.HorizontalTxDescriptionString));
            ParameterSet.Add(_verticalTxDesc.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.VerticalTxDescriptionString));
            ParameterSet.Add(_combLength.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.CombLengthString));
            ParameterSet.Add(_combBandWidth.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.CombBandWidthString));
            ParameterSet.Add(_combBeamWidth.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.CombHorizontalBWString));
            ParameterSet.Add(_isCombCandidate.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.PingModeManager.IsCombCandidateString));
            ParameterSet.Add(_focusTxX.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.TxFocusxString));
            ParameterSet.Add(_focusTxY.Initialize(pingModeManager + ParameterText.PingModeManager.SPString + ParameterText.BeamConfiguration.TxFocusyString));
            // The enable flag and the status text sit directly under the manager prefix without
            // SPString, so they are not tied to the selected ping's sub-path.
            ParameterSet.Add(_enablePingParameters.Initialize(pingModeManager + "EnablePingParameters"));
            ParameterSet.Add(_statusText.Initialize(pingModeManager + ParameterText.PingModeManager.StatusTextString));

            // A ping switch changes every per-ping value, so its handler refreshes the
            // comb-related properties as well as the selection.
            _selectedPing.ValueChangeEvent += new ValueChangeEventHandler(SelectedPingValueChangeEvent);
            _pulseForm.ValueChangeEvent += new ValueChangeEventHandler(PulseFormValueChangeEvent);
            // Pulse bandwidth and pulse duration each get two handlers. This one flags user edits,
            // and the second one, attached below, refreshes the adapter-bound property when
            // storage sets the value.
            _pulseBandW.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _pulseDuration.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _pulseBandW.ValueChangeEvent += new ValueChangeEventHandler(BandWidthValueChangeEvent);
            _pulseDuration.ValueChangeEvent += new ValueChangeEventHandler(PulseDurationValueChangeEvent);
            // Ranged parameters have their own handlers, which copy the Minimum and Maximum
            // attributes into the bound range properties whenever storage sets the value.
            _tapering.ValueChangeEvent += new ValueChangeEventHandler(TaperingValueChangeEvent);
            _decimation.ValueChangeEvent += new ValueChangeEventHandler(DecimationValueChangeEvent);
            _frequency.ValueChangeEvent += new ValueChangeEventHandler(FrequencyValueChangeEvent);
            // Parameters without a range share EnableApplyValueChangeEvent, which marks user edits
            // as pending changes.
            _bottomProfiling.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _horizontalTxWeighting.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _verticalTxWeighting.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _horizontalTxBw.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _verticalTxBw.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _horizontalTxDesc.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _verticalTxDesc.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _combLength.ValueChangeEvent += new ValueChangeEventHandler(CombLengthValueChangeEvent);
            _combBandWidth.ValueChangeEvent += new ValueChangeEventHandler(CombBandWidthValueChangeEvent);
            _combBeamWidth.ValueChangeEvent += new ValueChangeEventHandler(CombBeamWidthValueChangeEvent);
            _isCombCandidate.ValueChangeEvent += new ValueChangeEventHandler(IsCombCandidateValueChangeEvent);
            _focusTxX.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _focusTxY.ValueChangeEvent += new ValueChangeEventHandler(EnableApplyValueChangeEvent);
            _enablePingParameters.ValueChangeEvent += new ValueChangeEventHandler(EnablePingParametersValueChangeEvent);
            // The status colour can change through either event: an attribute change alone, or a
            // value change that carries the status attribute.
            _statusText.AttributeChangeEvent += StatusTextAttributeChangeEvent;
            _statusText.ValueChangeEvent += new ValueChangeEventHandler(StatusTextValueChangeEvent);

            // The view binds bandwidth and duration through these adapters rather than as raw
            // doubles. Both use the one-decimal format "F1", with the reciprocal factors 0.001 and
            // 1000.0.
            _pulseBandWidthAdapter = new DoubleWpfParameterAdapter(_pulseBandW, "F1", 0.001);
            _pulseDurationAdapter = new DoubleWpfParameterAdapter(_pulseDuration, "F1", 1000.0);

            // This base call comes after the handlers are attached, so any value events it
            // triggers reach them.
            base.OnAcquireServices(parameters);

            // Raised once after acquisition so the view re-reads comb visibility, even if no
            // IsCombCandidate ValueSet event has fired.
            OnPropertyChanged("CombCandidate");
        }


        /// <summary>
        /// Reacts only to storage-driven sets, because a user pick goes through the
        /// SelectedPingValue setter, which raises its own notifications.
        /// </summary>
        private void SelectedPingValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.ValueSet)
            {
                OnPropertyChanged("SelectedPingValue");
                OnPropertyChanged("CombCandidate");
                OnPropertyChanged("CombBandwidthEnabled");
            }
        }


        /// <summary>
        /// EnableBandwidth depends on whether the pulse form is CW, so it is re-raised for every
        /// change type. Only user edits count as pending changes.
        /// </summary>
        private void PulseFormValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.ValueSetByUser)
            {
                HasChanges = true;
            }

            OnPropertyChanged("EnableBandwidth");
        }


        /// <summary>
        /// The bound range is refreshed from the Minimum and Maximum attributes on every storage
        /// set. The attribute values must be boxed Doubles for the casts to succeed.
        /// </summary>
        private void TaperingValueChangeEvent(object sender, ValueChangeEventArgs args)
        {

            if (args.changeType == ChangeType.ValueSet)
            {
                TaperingMinimum = (Double)args.Attributes["Minimum"].Value;
                TaperingMaximum = (Double)args.Attributes["Maximum"].Value;
                OnPropertyChanged("Tapering");
            }
            else
            {
                // Any change type other than ValueSet, including user edits, counts as a pending
                // change.
                HasChanges = true;
            }

        }


        /// <summary>
        /// Same bound-refresh pattern as tapering, applied to the decimation range.
        /// </summary>
        private void DecimationValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.ValueSet)
            {
                DecimationMinimum = (Double)args.Attributes["Minimum"].Value;
                DecimationMaximum = (Double)args.Attributes["Maximum"].Value;
                OnPropertyChanged("Decimation");
            }
            else
            {
                HasChanges = true;
            }
        }


        /// <summary>
        /// Same pattern, applied to the frequency range. The field defaults hold only until the
        /// first storage set replaces them.
        /// </summary>
        private void FrequencyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.ValueSet)
            {
                FrequencyMinimum = (Double)args.Attributes["Minimum"].Value;
                FrequencyMaximum = (Double)args.Attributes["Maximum"].Value;
                OnPropertyChanged("Frequency");
            }
            else
            {
                HasChanges = true;
            }
        }


        /// <summary>
        /// Same pattern, applied to the comb length range.
        /// </summary>
        private void CombLengthValueChangeEvent(object sender, ValueChangeEventArgs args)
        {

            if (args.changeType == ChangeType.ValueSet)
            {
                CombLengthMinimum = (Double)args.Attributes["Minimum"].Value;
                CombLengthMaximum = (Double)args.Attributes["Maximum"].Value;
                OnPropertyChanged("CombLength");
            }
            else
            {
                HasChanges = true;
            }
        }


        /// <summary>
        /// Same pattern, applied to the comb bandwidth range.
        /// </summary>
        private void CombBandWidthValueChangeEvent(object sender, ValueChangeEventArgs args)
        {

            if (args.changeType == ChangeType.ValueSet)
            {
                CombBandWidthMinimum = (Double)args.Attributes["Minimum"].Value;
                CombBandWidthMaximum = (Double)args.Attributes["Maximum"].Value;
                OnPropertyChanged("CombBandWidth");
            }
            else
            {
                HasChanges = true;
            }

        }


        /// <summary>
        /// Same pattern, applied to the comb beam width range.
        /// </summary>
        private void CombBeamWidthValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
             if (args.changeType == ChangeType.ValueSet)
             {
                CombBeamWidthMinimum = (Double)args.Attributes["Minimum"].Value;
                CombBeamWidthMaximum = (Double)args.Attributes["Maximum"].Value;
                OnPropertyChanged("CombBeamWidth");
            }
            else
            {
                HasChanges = true;
            }
        }


        /// <summary>
        /// Notifies through the adapter property name, because the view binds PulseBandWidth rather
        /// than the raw proxy.
        /// </summary>
        private void BandWidthValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if(args.changeType == ChangeType.ValueSet)
            {
                OnPropertyChanged("PulseBandWidth");
            }
        }


        /// <summary>
        /// Notifies PulseDuration, the adapter-backed property, rather than the raw proxy.
        /// </summary>
        private void PulseDurationValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if(args.changeType == ChangeType.ValueSet)
            {
                OnPropertyChanged("PulseDuration");
            }
        }


        /// <summary>
        /// The comb visibility follows the candidate value, so it is refreshed whenever storage
        /// sets that value.
        /// </summary>
        private void IsCombCandidateValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if(args.changeType == ChangeType.ValueSet)
            {
                OnPropertyChanged("CombCandidate");
                OnPropertyChanged("Comb");
            }
        }


        /// <summary>
        /// This handler is shared by many unrelated parameters. On a storage set it re-raises both
        /// focus strings, because those are computed from _focusTxX and _focusTxY, which also use
        /// this handler.
        /// </summary>
        private void EnableApplyValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.ValueSetByUser)
            {
                HasChanges = true;
            }
            else if(args.changeType == ChangeType.ValueSet)
            {
                OnPropertyChanged("HorizontalTxFocus");
                OnPropertyChanged("VerticalTxFocus");
            }
        }


        /// <summary>
        /// EnableBandwidth combines this flag with the pulse form, so it is refreshed together with
        /// EnablePingParameters.
        /// </summary>
        private void EnablePingParametersValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.ValueSet)
            {
                OnPropertyChanged("EnablePingParameters");
                OnPropertyChanged("EnableBandwidth");
            }
        }

        /// <summary>
        /// Only the configuration-status attribute matters here. Its value must unbox to
        /// ConfigurationStatus.
        /// </summary>
        private void StatusTextAttributeChangeEvent(object sender, AttributeChangeEventArgs args)
        {
            if (args.attributeName == ParameterText.PingModeManager.ConfigurationStatusString)
            {
                SetStatusColor((ConfigurationStatus)args.attributeValue);
            }
        }

        /// <summary>
        /// Maps each status to a brush from application resources. Any value outside OK, Warning
        /// and Error leaves the current brush unchanged, so the gray default or the last colour
        /// stays visible.
        /// </summary>
        private void SetStatusColor(ConfigurationStatus status)
        {
            switch (status)
            {
                case ConfigurationStatus.OK:
                    {
                        StatusTextColor = (Brush)Application.Current.FindResource("ControlForeground");
                        return;
                    }
                case ConfigurationStatus.Warning:
                    {
                        StatusTextColor = (Brush)Application.Current.FindResource("PingConfigurationWarning");
                        return;
                    }
                case ConfigurationStatus.Error:
                    {
                        StatusTextColor = (Brush)Application.Current.FindResource("PingConfigurationError");
                        break;
                    }
                default:
                    {
                        return;
                    }
            }
        }

        /// <summary>
        /// Handles the case where the status arrives as an attribute of a value change. Without
        /// that attribute the colour is left as it is.
        /// </summary>
        private void StatusTextValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.Attributes.Contains(ParameterText.PingModeManager.ConfigurationStatusString))
            {
                ConfigurationStatus status = (ConfigurationStatus)args.Attributes[ParameterText.PingModeManager.ConfigurationStatusString].Value;

                SetStatusColor(status);
            }
        }

        #region Ad_Command

        /// <summary>
        /// The command is created lazily on first access and then reused for the lifetime of the
        /// view model.
        /// </summary>
        public ICommand OpenTFPlotCommand
        {
            get
            {
                return _openTFPlotCommand ??
                       (_openTFPlotCommand = new RelayCommand(param => DoOpenTFPlot()));
            }
        }

        /// <summary>
        /// Each invocation closes any plot opened earlier and creates a new one, so at most one
        /// plot from this view model is kept open.
        /// </summary>
        private void DoOpenTFPlot()
        {
            if(_tfp != null)
            {
                _tfp.Close();
            }

            _tfp = new TimeFrequencyPlot();

            IHierarchicalParameterStg subStorage = null;

            // The "as" cast yields null when the storage is not hierarchical. In that case the
            // plot is not shown and only a debug message is logged.
            subStorage = ParamStorage as IHierarchicalParameterStg;

            if(subStorage != null)
            {
                // The plot gets its own cloned sub-storage named "TimeFrequencyPlot" instead of
                // sharing this form's storage directly.
                var plotStorage = subStorage.Clone("TimeFrequencyPlot");

                _tfp.Initialize(ServiceProvider, plotStorage, null);

                _tfp.Show(ParentWindow, true);
            }
            else
            {
                MsgLog.LogDebugMessage("AdvPingConfigurationViewModel:DoOpenTFPlot - Failed to initialize TimeFrequencyPlot");
            }
        }
        #endregion

        public WpfStringParameter SelectedPing
        {
            get { return _selectedPing; }
        }

        /// <summary>
        /// Switching pings is guarded. If the new name equals the current one, nothing happens: no
        /// prompt and no notifications.
        /// </summary>
        public string SelectedPingValue
        {
            set
            {
                try 
                {
                    if (_selectedPing.GetValue() != value)
                    {   // Value changed
                        // With pending edits the user must choose. OK applies them through
                        // AcceptChanges, and Cancel rolls back everything registered in
                        // ParameterSet.
                        if (HasChanges)
                        {
                            if (Instantiator.CreateMessageBox().Show( base.ParentWindow
                                                                    , "Do you want to apply changes before switching ping?"
                                                                    , "Switching Ping"
                                                                    , MessageBoxButton.OKCancel
                                                                    , MessageBoxImage.Question) == MessageBoxResult.OK)
                            {   // Accept changes
                                AcceptChanges();
                                // HasChanges is cleared on both paths, so the next ping starts
                                // with no pending edits.
                                HasChanges = false;
                            }
                            else
                            {   // Reject changes
                                ParameterSet.RejectChanges();
                                HasChanges = false;
                            }
                        }

                        // A null or empty name leaves the selection unchanged, but the
                        // notifications below are still raised.
                        if (!string.IsNullOrEmpty(value))
                        {
                            _selectedPing.Set(value);                        
                        }
                        
                        // These notifications make the view re-read values that depend on the
                        // selected ping.
                        OnPropertyChanged("BottomProfiling");
                        OnPropertyChanged("HorTxWeighting");
                        OnPropertyChanged("VertTxWeighting");
                        OnPropertyChanged("Decimation");
                        OnPropertyChanged("HorizontalTxFocus");
                        OnPropertyChanged("VerticalTxFocus");
                        OnPropertyChanged("EnableBandwidth");
                    }
                }
                catch (NullReferenceException ex)
                {
                    string string_with_exception = "Exception in " + "SelectedPing_value" + ". " + ex.Message;
                }

            }
            get
            {
                return _selectedPing.GetValue();
            }
        }


        public WpfStringParameter PulseForm
        {
            set
            {
                _pulseForm = value;
                OnPropertyChanged("PulseForm");
            }
            get
            {
                return _pulseForm;
            }
        }


        public WpfStringParameter ParentArray
        {
            get
            {
                return _parentArray;
            }
        }


        /// <summary>
        /// This adapter wraps _pulseBandW and is null until OnAcquireServices has created it.
        /// </summary>
        public DoubleWpfParameterAdapter PulseBandWidth
        {
            get
            {
                return _pulseBandWidthAdapter;
            }
        }


        public DoubleWpfParameterAdapter PulseDuration
        {
            get
            {
                return _pulseDurationAdapter;
            }
        }


        /// <summary>
        /// Reads and writes go straight to the proxy. The slider limits come from TaperingMinimum
        /// and TaperingMaximum, which are refreshed on each storage set.
        /// </summary>
        public double Tapering
        {
            set
            {
                _tapering.SetValue(value);
                OnPropertyChanged("Tapering");
            }
            get
            {
                return _tapering.GetValue();
            }
        }
        public double TaperingMinimum
        {
            set
            {
                _taperingMinimum = value;
                OnPropertyChanged("TaperingMinimum");
            }
            get
            {
                return _taperingMinimum;
            }
        }
        public double TaperingMaximum
        {
            set
            {
                _taperingMaximum = value;
                OnPropertyChanged("TaperingMaximum");
            }
            get
            {
                return _taperingMaximum;
            }
        }


        /// <summary>
        /// Same write-through pattern as Tapering, with DecimationMinimum and DecimationMaximum as
        /// the bound limits.
        /// </summary>
        public double Decimation
        {
            set
            {
                _decimation.SetValue(value);
                OnPropertyChanged("Decimation");
            }
            get
            {
                return _decimation.GetValue();
            }
        }
        public double DecimationMinimum
        {
            set
            {
                _decimationMinimum = value;
                OnPropertyChanged("DecimationMinimum");
            }
            get
            {
                return _decimationMinimum;
            }
        }
        public double DecimationMaximum
        {
            set
            {
                _decimationMaximum = value;
                OnPropertyChanged("DecimationMaximum");
            }
            get
            {
                return _decimationMaximum;
            }
        }


        /// <summary>
        /// Same write-through pattern, with FrequencyMinimum and FrequencyMaximum as the bound
        /// limits.
        /// </summary>
        public double Frequency
        {
            set
            {
                _frequency.SetValue(value);
                OnPropertyChanged("Frequency");
            }
            get
            {
                return _frequency.GetValue();
            }
        }
        public double FrequencyMinimum
        {
            set
            {
                _frequencyMinimum = value;
                OnPropertyChanged("FrequencyMinimum");
            }
            get
            {
                return _frequencyMinimum;
            }
        }
        public double FrequencyMaximum
        {
            set
            {
                _frequencyMaximum = value;
                OnPropertyChanged("FrequencyMaximum");
            }
            get
            {
                return _frequencyMaximum;
            }
        }


        public WpfStringParameter BottomProfiling
        {
            get { return _bottomProfiling; }
        }


        public WpfStringParameter HorizontalTxWeighting
        {
            get { return _horizontalTxWeighting; }
        }


        public WpfStringParameter VerticalTxWeighting
        {
            get { return _verticalTxWeighting; }
        }


        public WpfStringParameter HorizontalTxBw
        {
            get { return _horizontalTxBw; }
        }


        public WpfStringParameter VerticalTxBw
        {
            get { return _verticalTxBw; }
        }


        public WpfStringParameter HorizontalTxDesc
        {
            get { return _horizontalTxDesc; }
        }


        public WpfStringParameter VerticalTxDesc
        {
            get { return _verticalTxDesc; }
        }


        public WpfStringParameter StatusText
        {
            get { return _statusText; }
        }


        /// <summary>
        /// Set by SetStatusColor. The setter notifies so that bound text recolours.
        /// </summary>
        public Brush StatusTextColor
        {
            get
            {
                return _statusTextColor;
            }
            set
            {
                _statusTextColor = value;
                OnPropertyChanged("StatusTextColor");
            }
        }

        /// <summary>
        /// Backed by _focusTxY: "Defocussed" stores 1, and any other string, including null, stores
        /// 0.
        /// </summary>
        public string HorizontalTxFocus
        {
            set
            {
                if ("Defocussed" == value)
                {
                    _focusTxY.SetValue(1);
                }
                else
                {
                    _focusTxY.SetValue(0);
                }
                OnPropertyChanged("HorizontalTxFocus");
            }
            get
            {
                // Only an exact 0 reads back as "Directional"; any other value, such as 1 or 0.5,
                // reads as "Defocussed".
                if (_focusTxY.GetValue() == 0)
                {
                    return "Directional";
                }
                else
                {
                    return "Defocussed";
                }
            }
        }

        /// <summary>
        /// Backed by _focusTxX, with the same mapping: "Defocussed" stores 1, anything else stores
        /// 0, and only 0 reads as "Directional".
        /// </summary>
        public string VerticalTxFocus
        {
            set
            {
                if ("Defocussed" == value)
                {
                    _focusTxX.SetValue(1);
                }
                else
                {
                    _focusTxX.SetValue(0);
                }
                OnPropertyChanged("VerticalTxFocus");
            }
            get 
            {
                if (_focusTxX.GetValue() == 0)
                {
                    return "Directional";
                }
                else
                {
                    return "Defocussed";
                }
            }
        }

        /// <summary>
        /// Writing the length also overwrites the comb beam width. Dependent notifications follow
        /// because CombBandwidthEnabled and CombCandidate read this value.
        /// </summary>
        public double CombLength
        {
            set 
            {
                _combLength.SetValue(value);
                // Example: a comb length of 3 sets the beam width to 30. This goes through the
                // CombBeamWidth property, so its own notification fires too.
                CombBeamWidth = value * 10; // Calculate preferable comb beam width
                OnPropertyChanged("CombLength");
                OnPropertyChanged("CombCandidate");
                OnPropertyChanged("CombBandwidthEnabled");
            }
            get
            {
                return _combLength.GetValue();
            }
        }
        public double CombLengthMinimum
        {
            set
            {
                _combLengthMinimum = value;
                OnPropertyChanged("CombLengthMinimum");
            }
            get
            {
                return _combLengthMinimum;
            }
        }
        public double CombLengthMaximum
        {
            set
            {
                _combLengthMaximum = value;
                OnPropertyChanged("CombLengthMaximum");
            }
            get
            {
                return _combLengthMaximum;
            }
        }


        public double CombBandWidth
        {
            set 
            {
                _combBandWidth.SetValue(value);
                OnPropertyChanged("CombBandWidth");
            }
            get
            {
                return _combBandWidth.GetValue();
            }
        }
        public double CombBandWidthMinimum
        {
            set
            {
                _combBandWidthMinimum = value;
                OnPropertyChanged("CombBandWidthMinimum");
            }
            get
            {
                return _combBandWidthMinimum;
            }
        }
        public double CombBandWidthMaximum
        {
            set
            {
                _combBandWidthMaximum = value;
                OnPropertyChanged("CombBandWidthMaximum");
            }
            get
            {
                return _combBandWidthMaximum;
            }
        }


        public double CombBeamWidth
        {
            set
            {
                _combBeamWidth.SetValue(value);
                OnPropertyChanged("CombBeamWidth");
            }
            get
            {
                return _combBeamWidth.GetValue();
            }
        }
        public double CombBeamWidthMinimum
        {
            set
            {
                _combBeamWidthMinimum = value;
                OnPropertyChanged("CombBeamWidthMinimum");
            }
            get
            {
                return _combBeamWidthMinimum;
            }
        }
        public double CombBeamWidthMaximum
        {
            set
            {
                _combBeamWidthMaximum = value;
                OnPropertyChanged("CombBeamWidthMaximum");
            }
            get
            {
                return _combBeamWidthMaximum;
            }
        }


        /// <summary>
        /// True only when the comb length is not 1 and ping parameters are enabled. For example, a
        /// length of 1 gives false, and a length of 3 with the flag above 0 gives true.
        /// </summary>
        public Boolean CombBandwidthEnabled
        {
            get
            {
                // This is an exact double comparison with 1, which matches the default minimum
                // comb length of 1.0.
                if (CombLength == 1)
                    return false;

                if (!EnablePingParameters)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A candidate value above 0.5 shows the comb controls. Otherwise they are Hidden, which in
        /// WPF keeps their layout space.
        /// </summary>
        public Visibility CombCandidate
        {
            get
            {
                if (_isCombCandidate.GetValue() > 0.5)
                {
                    return Visibility.Visible;
                }

                return Visibility.Hidden;
            }
        }

        public Visibility VertTxWeightVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }
        /// <summary>
        /// True only when ping parameters are enabled and the pulse form differs from the CW text.
        /// For example, flag 1 with a non-CW form gives true, and flag 1 with CW gives false.
        /// </summary>
        public bool EnableBandwidth
        {
            get 
            {
                if(_enablePingParameters.GetValue() > 0 && _pulseForm.Value != Interop.ParameterText.BeamConfiguration.PulseFormCWText)
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// Any flag value above 0 counts as enabled, and 0 or a negative value counts as disabled.
        /// </summary>
        public bool EnablePingParameters
        {
            get
            {
                if (_enablePingParameters.GetValue() > 0)
                {
                    return true;
                }

                return false;     
            }
        }


        #region fields

        /// <summary>
        /// The most recently opened plot, kept so the next OpenTFPlotCommand can close it before
        /// opening a new one.
        /// </summary>
        private TimeFrequencyPlot _tfp;


        #region Ad_Command

        /// <summary>
        /// Created on first access of OpenTFPlotCommand and reused afterwards.
        /// </summary>
        private RelayCommand _openTFPlotCommand;

        #endregion

        // DoubleParameterProxies
        private readonly DoubleParameterProxy _combBandWidth = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _combBeamWidth = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _combLength = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _decimation = new DoubleParameterProxy();
        /// <summary>
        /// This is the only integer proxy. Its value above 0 gates EnablePingParameters,
        /// EnableBandwidth and CombBandwidthEnabled.
        /// </summary>
        private readonly IntParameterProxy _enablePingParameters = new IntParameterProxy();
        private readonly DoubleParameterProxy _focusTxX = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _focusTxY = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _frequency = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _isCombCandidate = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _pulseBandW = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _pulseDuration = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _tapering = new DoubleParameterProxy();

        
        // WpfStringParameters
        private readonly WpfStringParameter _bottomProfiling = new WpfStringParameter();
        private readonly WpfStringParameter _horizontalTxBw = new WpfStringParameter();
        private readonly WpfStringParameter _horizontalTxDesc = new WpfStringParameter();
        private readonly WpfStringParameter _horizontalTxWeighting = new WpfStringParameter();
        private readonly WpfStringParameter _parentArray = new WpfStringParameter();
        private readonly WpfStringParameter _selectedPing = new WpfStringParameter();
        private readonly WpfStringParameter _statusText = new WpfStringParameter();
        private readonly WpfStringParameter _verticalTxBw = new WpfStringParameter();
        private readonly WpfStringParameter _verticalTxDesc = new WpfStringParameter();
        private readonly WpfStringParameter _verticalTxWeighting = new WpfStringParameter();
        /// <summary>
        /// Assigned in OnAcquireServices. The view binds these adapters instead of the bandwidth
        /// and duration proxies.
        /// </summary>
        private DoubleWpfParameterAdapter _pulseBandWidthAdapter;
        private DoubleWpfParameterAdapter _pulseDurationAdapter;
        /// <summary>
        /// Range defaults that the view sees before the first storage set. The ranged ValueSet
        /// handlers replace them with the Minimum and Maximum attributes.
        /// </summary>
        private double _combBandWidthMaximum = 30000.0;
        private double _combBandWidthMinimum = 1000.0;
        private double _combBeamWidthMaximum = 120.0;
        private double _combBeamWidthMinimum;
        private double _combLengthMaximum = 9.0;
        private double _combLengthMinimum = 1.0;
        private double _decimationMaximum = 128.0;
        private double _decimationMinimum = 1.0;
        private double _frequencyMaximum = 12001.0;
        private double _frequencyMinimum = 70001.0;
        private WpfStringParameter _pulseForm = new WpfStringParameter();

        /// <summary>
        /// Gray until a configuration status arrives. An unrecognised status keeps whatever brush
        /// was last set.
        /// </summary>
        private Brush _statusTextColor = Brushes.Gray;

        private double _taperingMaximum = 49.0;
        private double _taperingMinimum;

        #endregion
    }
}

/*
 * Holds the settings of a histogram form and keeps them bound to parameters of the selected
 * echogram layer. OnAcquireServices finds that layer and a fish-species source. SubscribeDirectly
 * then binds the limit, resolution, percentage and mode proxies to the layer. When the mode
 * changes, the handler updates the three radio flags and the current mode. The limit proxies
 * convert between stored decibel values and length or weight, using factors read from the
 * fish-species source. OnAcceptChanges writes the values back, either through the regions manager
 * or straight to the layer. The Local* proxy classes bind a parameter by its short name to a
 * provider given through Source.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

using EKText = Lornevia.CommonAndInterfaces.Interop.EKDefinitions.EKText;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    [ExportViewModel("HistogramformViewModel")]
    [Export(typeof (IViewModel))]
    public class HistogramformViewModel : FormControlViewModel
    {
        #region  Private

        /// <summary>
        /// Bound to the layer in SubscribeDirectly, with ToUDValue and FromUDValue as converters;
        /// its MaxBorder delegate returns the upper limit's current value.
        /// </summary>
        private readonly DoubleCombiParameterProxy _lowerLimit = new DoubleCombiParameterProxy();
        private readonly DoubleCombiParameterProxy _upperLimit = new DoubleCombiParameterProxy();
        private readonly DoubleCombiParameterProxy _resolution = new DoubleCombiParameterProxy();
        private readonly DoubleCombiParameterProxy _maxPercentage = new DoubleCombiParameterProxy();
        /// <summary>
        /// Holds the mode number. Its ValueChangeEvent drives hMode and _currentHistogramMode, and
        /// OnAcceptChanges writes its value back.
        /// </summary>
        private readonly IntParameterProxy _histogramMode = new IntParameterProxy();

        /// <summary>
        /// Read from the fish-species provider and used only inside the conversion methods; none of
        /// the three is exposed to the view.
        /// </summary>
        private readonly DoubleCombiParameterProxy _conversionFactor = new DoubleCombiParameterProxy();
        private readonly DoubleCombiParameterProxy _weightFactor = new DoubleCombiParameterProxy();
        private readonly DoubleCombiParameterProxy _weightExponent = new DoubleCombiParameterProxy();
        /// <summary>
        /// The mode that ToUDValue and FromUDValue switch on; it changes only through
        /// SetHistogramMode.
        /// </summary>
        private int _currentHistogramMode;
        /// <summary>
        /// Radio selection, where 0 is decibels, 1 is length and 2 is weight, as the three getters
        /// read it; it starts at 1, so LengthUsed reads true before any binding.
        /// </summary>
        private int hMode = 1;
        /// <summary>
        /// Defaults show the mode choice and hide the layer choice; OnAcquireServices swaps them
        /// for the scientific market segment.
        /// </summary>
        private Visibility _modeVisibility = Visibility.Visible;
        private Visibility _layerVisibility = Visibility.Collapsed;

        /// <summary>
        /// Layer parameters are read from and written to this provider; it stays null if no pane or
        /// view yields one.
        /// </summary>
        private IParameterProviderDN _region;
        private IRegionsManager _regionsManager;

        /// <summary>
        /// When either flag is set and a regions manager exists, OnAcceptChanges sends one settings
        /// struct through the manager instead of writing the layer directly.
        /// </summary>
        private bool _applyToAllChannelsIsActive;
        private bool _applyToAllLayersIsActive;
        #endregion

        #region Constructor

        public HistogramformViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "ts_histogram.html";
        }
        #endregion

        #region Public

        public DoubleCombiParameterProxy TSLowerLimit
        {
            get { return _lowerLimit; }
        }

        public DoubleCombiParameterProxy TSUpperLimit
        {
            get { return _upperLimit; }
        }

        public DoubleCombiParameterProxy Resolution
        {
            get { return _resolution; }
        }

        public DoubleCombiParameterProxy MaxPercentage
        {
            get { return _maxPercentage; }
        }

        /// <summary>
        /// Radio-style flag: assigning false does nothing, so only the button being checked acts.
        /// The setter writes the mode to the proxy on every true, but raises the three
        /// notifications only when hMode actually changes.
        /// </summary>
        public bool LengthUsed
        {
            get { return (hMode == 1); }

            set
            {

                if (value)
                {
                    _histogramMode.SetValue((int) Echogram.Histogram.HistogramModes.LengthMode);
                    if (hMode != 1)
                    {
                        hMode = 1;
                        OnPropertyChanged("dBUsed");
                        OnPropertyChanged("LengthUsed");
                        OnPropertyChanged("WeightUsed");
                    }

                }
            }
        }

        /// <summary>
        /// Same pattern as LengthUsed, for hMode 0 and the decibels mode.
        /// </summary>
        public bool dBUsed
        {
            get { return (hMode == 0); }

            set
            {

                if (value)
                {
                    _histogramMode.SetValue((int) Echogram.Histogram.HistogramModes.DecibelsMode);
                    if (hMode != 0)
                    {
                        hMode = 0;
                        OnPropertyChanged("LengthUsed");
                        OnPropertyChanged("dBUsed");
                        OnPropertyChanged("WeightUsed");
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as LengthUsed, for hMode 2 and the weight mode.
        /// </summary>
        public bool WeightUsed
        {
            get { return (hMode == 2); }

            set
            {

                if (value)
                {
                    _histogramMode.SetValue((int) Echogram.Histogram.HistogramModes.WeightMode);
                    if (hMode != 2)
                    {
                        hMode = 2;
                        OnPropertyChanged("LengthUsed");
                        OnPropertyChanged("dBUsed");
                        OnPropertyChanged("WeightUsed");
                    }

                }
            }
        }
        #endregion

        #region  FishSpecies Import

        /// <summary>
        /// Filled by composition import; OnAcquireServices fills it from the pane or mode control
        /// only while it is still null.
        /// </summary>
        [Import(typeof (IFishSpecies))]
        public IFishSpecies FishSpecies
        {
            get; set;
 
        }
        #endregion

        #region ViewModel Properties

        /// <summary>
        /// Read-only for the view; the change notification is raised in OnAcquireServices when the
        /// value is swapped.
        /// </summary>
        public Visibility ModeVisibility
        {
            get { return _modeVisibility; }
        }

        public Visibility LayerVisibility
        {
            get { return _layerVisibility; }
        }

        public bool ApplyToAllChannelsIsActive
        {
            get { return _applyToAllChannelsIsActive; }
            set
            {
                _applyToAllChannelsIsActive = value;
                OnPropertyChanged("ApplyToAllChannelsIsActive");
            }
        }

        public bool ApplyToAllLayersIsActive
        {
            get
            {
                return _applyToAllLayersIsActive;
            }
            set
            {
                _applyToAllLayersIsActive = value;
                OnPropertyChanged("ApplyToAllLayersIsActive");
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Sources are tried in order: the pane passed as the first parameter, then the mode
        /// control's selected echogram, then the view named by the menu parameters when no mode
        /// control exists. After that the layer is bound, the limit delegates are set, and the
        /// regions manager and market segment are looked up.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            if (parameters != null && parameters.Length > 0)
            {
                IPaneViewSource pane = parameters[0] as IPaneViewSource;
                if (pane != null)
                {
                    _region = pane.CurrentLayer;
                    if (FishSpecies == null)
                        FishSpecies = pane.FishSpecies as IFishSpecies;
                }
            }

            // The window-manager search runs only if the pane left the layer or the fish species
            // unset.
            if(_region == null || FishSpecies == null)
            {
                IComponentInfo windowManager =
                    ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;

                if (windowManager != null)
                {
                    // Only the first IModeControl child is used.
                    IModeControl modeControl = windowManager.Children.OfType<IModeControl>().FirstOrDefault();
                    if (modeControl != null)
                    {
                        if (_region == null)
                        {
                            IPaneViewSource ps = modeControl.SelectedEchogram as IPaneViewSource;
                            if (ps != null)
                            {
                                _region = ps.CurrentLayer;

                            }
                        }

                        if (FishSpecies == null)
                        {
                            IComponentInfo modeInfo = modeControl as IComponentInfo;
                            if (modeInfo != null)
                            {
                                FishSpecies = modeInfo.Children.OfType<IFishSpecies>().FirstOrDefault();
                            }
                        }
                    }
                    else
                    {
                        // With no mode control, the active view comes from the "SelectedViewName"
                        // attribute of the first menu-parameters child.
                        IComponentInfo viewManInfo = windowManager.Children.OfType<IViewManager>().FirstOrDefault() as IComponentInfo;
                        if (viewManInfo != null)
                        {
                            IParameterProviderDN provider = viewManInfo.Children.OfType<IMenuParameters>().FirstOrDefault() as IParameterProviderDN;
                            if (provider != null)
                            {
                                int stat;
                                object actView;
                                provider.GetParameterAttribute_r("SelectedViewName", "ViewControl", out actView, out stat);
                                // A negative status means the attribute lookup failed, and actView
                                // is then ignored.
                                if (stat >= 0)
                                {
                                    IPaneViewSource ps = actView as IPaneViewSource;
                                    if (ps != null)
                                    {
                                        _region = ps.CurrentLayer;
                                        if (FishSpecies == null)
                                            FishSpecies = ps.FishSpecies as IFishSpecies;
 
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Without a layer nothing is bound, and the proxies keep their default values.
            if (_region != null)
            {
                SubscribeDirectly(_region);
 
            }

            // We setup the limit delegates after subscribing so that possible new values (Min and Max) for the limit values are updated.
            _lowerLimit.MaxBorder = LvULimit;
            // The two delegates keep the lower limit at or below the upper limit. Each returns the
            // other proxy's value at the moment it is called, not a copy taken here.
            _upperLimit.MinBorder = UvLLimit;
            _resolution.MinBorder = ResMin;
            _maxPercentage.MinBorder = PercMin;

            // If this lookup yields null, OnAcceptChanges ignores the apply-to-all flags and
            // writes only to the layer.
            _regionsManager = ServiceProvider.GetService(typeof(IRegionsManager)) as IRegionsManager;

            IOptionsManager optMan = ServiceProvider.GetService(typeof(IOptionsManager)) as IOptionsManager;

            // The scientific segment hides the mode choice and shows the layer choice, and raises
            // both notifications so bound views update.
            if(optMan != null && optMan.MarketSegment == ParameterText.OptionsManagerMarketSegments.MarketSegmentScientificString )
            {
                _modeVisibility = Visibility.Collapsed;
                OnPropertyChanged("ModeVisibility");
                _layerVisibility = Visibility.Visible;
                OnPropertyChanged("LayerVisibility");

            }

            // The base call comes after binding and setup.
            base.OnAcquireServices(parameters);
        }

        /// <summary>
        /// The MaxBorder delegate of _lowerLimit.
        /// </summary>
        private double LvULimit()
        {
            // Return the current value for the upper lim.
            return _upperLimit.GetValue();
        }

        /// <summary>
        /// The MinBorder delegate of _upperLimit.
        /// </summary>
        private double UvLLimit()
        {
            // Return the current value for the lower lim.
            return _lowerLimit.GetValue();
        }

        /// <summary>
        /// A fixed MinBorder for the resolution.
        /// </summary>
        private double ResMin()
        {
            // Return the minimum value for the resolution
            return 0.5;
        }


        /// <summary>
        /// A fixed MinBorder for the maximum percentage.
        /// </summary>
        private double PercMin()
        {
            // Return the minimum value for the max percentage
            return 10;
        }

        /// <summary>
        /// Binds every proxy to the given layer, and the fish-species factors when that source is a
        /// parameter provider. It returns early on a null layer, and clears HasChanges at the end
        /// so that binding does not count as an edit.
        /// </summary>
        private void SubscribeDirectly(IParameterProviderDN region)
        {
            _region = region;
            
            if (_region == null)
                return;
            
            int status;
            object ot;
            // The mode is read once here, not bound through GetParameter; the cast below needs the
            // provider to return a boxed int.
            _region.GetParameter_r("HistogramMode", out ot, out status);
            if (status >= 0)
            {
                // Setting -1 before attaching the handler makes the next SetValue, with the stored
                // mode, a change from the proxy's previous value. The handler then runs for it and
                // sets the radio flags and _currentHistogramMode.
                _histogramMode.SetValue(-1);
                _histogramMode.ValueChangeEvent += HistogramModeValueChangeEvent;
                _histogramMode.SetValue((int)ot);
            }

            // The converters are attached before GetParameter binds the proxy. They depend on
            // _currentHistogramMode and on the fish-species factors.
            _lowerLimit.Convert = ToUDValue;
            _lowerLimit.ConvertBack = FromUDValue;
            _lowerLimit.GetParameter(EKText.TSLowerLimitString, _region, this);

            _upperLimit.Convert = ToUDValue;
            _upperLimit.ConvertBack = FromUDValue;
            _upperLimit.GetParameter(EKText.TSUpperLimitString, _region, this);

            // Resolution and percentage have no converters, so they show the stored values as they
            // are.
            _resolution.GetParameter(EKText.TSHistogramResolutionString, _region, this);
            _maxPercentage.GetParameter(EKText.TSHistogramPercentString, _region, this);
            
            var fssource = FishSpecies as IParameterProviderDN;
            if (fssource != null)
            {
                // These names are resolved on the fish-species provider, not on the layer.
                _conversionFactor.GetParameter("CurrentConversion", fssource, this);
                _weightFactor.GetParameter("CurrentWeightFactor", fssource, this);
                _weightExponent.GetParameter("CurrentWeightExponent", fssource, this);

                // Notifying the limits again makes bound views convert them once the factors are
                // bound.
                OnPropertyChanged("TSUpperLimit");
                OnPropertyChanged("TSLowerLimit");
            }

            HasChanges = false;
        }

        /// <summary>
        /// Two write-back paths are used. With an apply-to-all flag and a manager, one settings
        /// struct goes to the manager. Otherwise, if a layer is bound, each value is written to the
        /// layer. The base call always runs afterwards.
        /// </summary>
        public override bool OnAcceptChanges()
        {
            if( (ApplyToAllChannelsIsActive || ApplyToAllLayersIsActive) && _regionsManager != null)
            {
                StructHistogramSettings hs = new StructHistogramSettings
                                                 {
                                                     TsUpperLimit = _upperLimit.GetValue(),
                                                     TsLowerLimit = _lowerLimit.GetValue(),
                                                     Resolution = _resolution.GetValue(),
                                                     MaxPercentage = _maxPercentage.GetValue(),
                                                     HistogramMode = _histogramMode.GetValue()
                                                 };
                // The layer is passed as IBaseRegion, which is null if the provider does not
                // implement that interface.
                _regionsManager.SetHistogramSetting(hs, ApplyToAllChannelsIsActive, ApplyToAllLayersIsActive,
                                                    _region as IBaseRegion);
                
 
            }
            else if (_region != null)
            {
                // The status of each write is discarded, so a failed write does not stop the ones
                // after it.
                int stat;
                _region.SetParameter_r(EKText.TSLowerLimitString, _lowerLimit.GetValue(), out stat);
                _region.SetParameter_r(EKText.TSUpperLimitString, _upperLimit.GetValue(), out stat);
                _region.SetParameter_r(EKText.TSHistogramResolutionString, _resolution.GetValue(), out stat);
                _region.SetParameter_r(EKText.TSHistogramPercentString, _maxPercentage.GetValue(), out stat);
                _region.SetParameter_r("HistogramMode", _histogramMode.GetValue(), out stat);
 
            }

            return base.OnAcceptChanges();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calls with the current mode return at once. Otherwise the mode is stored first, and the
        /// limits are re-notified so their displays run Convert again in the new unit.
        /// </summary>
        private void SetHistogramMode(int newMode)
        {
            if (newMode == _currentHistogramMode)
                return;

            _currentHistogramMode = newMode;

            try
            {
                OnPropertyChanged("TSUpperLimit");
                OnPropertyChanged("TSLowerLimit");
            }
            catch (Exception e)
            {
                // The mode is already updated when a handler throws, so the exception is only
                // logged and not rethrown.
                MsgLog.LogDebugMessage("Exception in Histogram mode change. " + e.Message);
            }
        }

        /// <summary>
        /// Weight and length modes convert the value; any other mode, including decibels or an
        /// unknown value, returns it unchanged.
        /// </summary>
        private double ToUDValue(double ts)
        {
            if (_currentHistogramMode == (int)Echogram.Histogram.HistogramModes.WeightMode)
            {
                return TS2Weight(ts);
            }
            if (_currentHistogramMode == (int)Echogram.Histogram.HistogramModes.LengthMode)
            {
                return TS2Length(ts);
            }
            
            return ts;
        }

        /// <summary>
        /// Computes length = 10^((ts - factor)/20) and then rounds it by size. With factor -70: ts
        /// -40 gives 31.62, and adding 0.4 then truncating gives 32. Ts -20 gives 316.2, which
        /// truncates to tens as 310. Ts 0 gives 3162.3, which truncates to hundreds as 3100.
        /// </summary>
        private double TS2Length(double ts)
        {
            double tmpValue = Math.Pow(10, ((ts - _conversionFactor.GetValue()) / 20.0));
            if (tmpValue > 1000)
            {
                tmpValue = (int)(tmpValue/100)*100;
            }
            else if (tmpValue > 100)
            {
                tmpValue = (int)(tmpValue / 10) * 10;
            }
          
            else
                tmpValue = (int)(tmpValue + 0.4);
            return tmpValue;
        }

        /// <summary>
        /// Turns the length from the same formula into weight = weightFactor * length^exponent,
        /// then truncates in steps of thousands, hundreds or tens. Example: length 31.62, factor
        /// 0.01 and exponent 3 give 316.2, which becomes 310.
        /// </summary>
        private double TS2Weight(double ts)
        {
            double tmpValue = Math.Pow(10, ((ts - _conversionFactor.GetValue()) / 20.0));

            tmpValue = _weightFactor.GetValue() * Math.Pow(tmpValue, _weightExponent.GetValue());

            if (tmpValue > 10000)
            {
                tmpValue = (int)(tmpValue / 1000) * 1000;
            }
            else if (tmpValue > 1000)
            {
                tmpValue = (int)(tmpValue / 100) * 100;
            }

            else if (tmpValue > 100)
            {
                tmpValue = (int)(tmpValue / 10) * 10;
            }        
            
            else
                tmpValue = (int)(tmpValue + 0.4);


            return tmpValue;
        }

        /// <summary>
        /// Inverts ToUDValue by going from display units back to a whole decibel value. The int
        /// cast truncates toward zero, so subtracting 0.5 rounds negative results to the nearest
        /// whole number.
        /// </summary>
        private double FromUDValue(double length)
        {
            if (_currentHistogramMode == (int)Echogram.Histogram.HistogramModes.WeightMode)
            {

                // Weight is inverted only for an exponent above 1 and a factor above 0.00001;
                // otherwise the value passes through unchanged.
                if ((_weightExponent.GetValue() > 1) && (_weightFactor.GetValue() > 0.00001))
                {
                    // Example: weight 310, factor 0.01 and exponent 3 give a cube root of 31000,
                    // about 31.41. That gives 29.94 dB, which becomes -40.06 with factor -70 and
                    // truncates to -40.
                    double newW = Math.Pow(length / _weightFactor.GetValue(), 1.0 / _weightExponent.GetValue());
                    double wValue = 20 * Math.Log10(newW) + _conversionFactor.GetValue();
                    wValue = (int) (wValue - 0.5);
                    return wValue;
                }
                return length;
            }

            if (_currentHistogramMode == (int)Echogram.Histogram.HistogramModes.LengthMode)
            {
                // Log10 needs a positive length. Example: 32 gives 30.10, which becomes -39.9 with
                // factor -70; subtracting 0.5 gives -40.4, which truncates to -40.
                double lValue = 20*Math.Log10(length) + _conversionFactor.GetValue();
                lValue = (int) (lValue - 0.5);
                return lValue;
            }
            return length;
        }

        /// <summary>
        /// Only user-temporary changes set HasChanges. The three setter calls act only for the flag
        /// that matches, because each setter ignores false. An unrecognised mode sets no flag, but
        /// SetHistogramMode still records it.
        /// </summary>
        void HistogramModeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.UserTemporary)
                HasChanges = true;

            dBUsed = ((int)args.parameterValue == (int)Echogram.Histogram.HistogramModes.DecibelsMode);
            LengthUsed = ((int)args.parameterValue == (int)Echogram.Histogram.HistogramModes.LengthMode);
            WeightUsed = ((int)args.parameterValue == (int)Echogram.Histogram.HistogramModes.WeightMode);

            SetHistogramMode((int)args.parameterValue);
        }
        #endregion
    }

    #region Local parameter proxy classes for direct subscription
    /// <summary>
    /// Subscribes proxies that have a direct source and a name through SubscribeEx against that
    /// source; all other proxies use their normal Subscribe.
    /// </summary>
    public class LocalParameterProxySet : ParameterProxySet
    {
        public LocalParameterProxySet(object srv) : base(srv) { }
        public override void Subscribe()
        {
            if (Parameters != null)
            {
                // The loop runs over a copied array, so changes to Parameters during a subscribe
                // do not break the enumeration.
                IParameterProxy[] ps = new IParameterProxy[Parameters.Count];
                Parameters.CopyTo(ps);
                foreach (IParameterProxy param in ps)
                {
                    ILocalParameter lp = param as ILocalParameter;
                    if (lp != null && lp.LocalParameter)
                        lp.SubscribeEx();
                    else
                        param.Subscribe();
                }
            }
        }

        public override void Unsubscribe()
        {
            if (Parameters != null)
            {
                foreach (IParameterProxy param in Parameters)
                {
                    ILocalParameter lp = param as ILocalParameter;
                    if (lp != null && lp.LocalParameter)
                    {
                        lp.UnsubscribeEx();
                        // Clearing Source makes LocalParameter false, so SetDirectSource must run
                        // again before the next Subscribe if the proxy is to use the direct path
                        // again.
                        lp.Source = null;
                    }
                    else
                        param.Unsubscribe();
                }
            }
        }

        /// <summary>
        /// Gives every ILocalParameter the same source; call it before Subscribe so those proxies
        /// take the SubscribeEx path.
        /// </summary>
        public void SetDirectSource(IParameterProviderDN source)
        {
            if (Parameters != null)
            {
                foreach (IParameterProxy param in Parameters)
                {
                    ILocalParameter lp = param as ILocalParameter;
                    if (lp != null)
                        lp.Source = source;
                }
            }
        }
    }

    /// <summary>
    /// A string proxy that can also subscribe by short name to a provider given in Source. The int,
    /// double and bool classes below repeat the same members for their value types.
    /// </summary>
    public class LocalWpfStringParameter : WpfStringParameter, ILocalParameter
    {
        /// <summary>
        /// On success it marks the proxy valid, stores the value and the cookie, and raises an
        /// Initial change event. That event carries the parameter object from FindParameter_r,
        /// whose status is not checked.
        /// </summary>
        public void SubscribeEx()
        {
            if (Source == null) return;

            int cookie, status;
            object v;
            Source.SubscribeEx1_r(ParamName, this, out cookie, out v, out status);
            if (status >= 0)
            {
                _isValid = true;
                SetValue((string)v);
                subscribeCookie = cookie;

                object target;
                Source.FindParameter_r(ParamName, out target, out status);
                OnValueChangeEvent(new ValueChangeEventArgs(v, 0, ChangeType.Initial, target));
            }
        }

        public void UnsubscribeEx()
        {
            if (Source == null) return;

            int status;
            // The cookie is cleared only when closing succeeds; after a failure it is kept.
            Source.CloseSubscriptionEx_r(ParamName, subscribeCookie, out status);
            if (status >= 0)
                subscribeCookie = 0;
        }

        /// <summary>
        /// ParamName keeps the short name for direct calls, and the base gets the path and name
        /// joined with nothing between them, so parameterPath must end with its own separator.
        /// </summary>
        public IParameterProxy Initialize(string parameterPath, string paramName)
        {
            ParamName = paramName;
            return Initialize(parameterPath + paramName);
        }

        /// <summary>
        /// A local proxy writes its value straight to Source by short name, discards the status and
        /// calls RejectChanges; other proxies use the base accept.
        /// </summary>
        public override void AcceptChanges()
        {
            if (LocalParameter)
            {
                int stat;
                Source.SetParameter_r(ParamName, GetValue(), out stat);
                RejectChanges();
            }
            else
                base.AcceptChanges();
        }

        /// <summary>
        /// True if the base reports valid or a direct subscription has succeeded.
        /// </summary>
        public bool IsValid2()
        {
            return IsValid() || _isValid;
        }

        bool _isValid;

        #region ILocalParameter Members

        /// <summary>
        /// Direct access needs both a source and a non-empty name.
        /// </summary>
        public bool LocalParameter
        {
            get { return Source != null && !string.IsNullOrEmpty(ParamName); }
        }

        public IParameterProviderDN Source { get; set; }

        public string ParamName { get; set; }

        #endregion
    }
    /// <summary>
    /// An int version of LocalWpfStringParameter; the subscribed value must be a boxed int.
    /// </summary>
    public class LocalIntParameterProxy : IntParameterProxy, ILocalParameter
    {
        /// <summary>
        /// The subscribe steps match the string proxy, with the value unboxed as int.
        /// </summary>
        public void SubscribeEx()
        {
            if (Source == null) return;

            int cookie, status;
            object v;
            Source.SubscribeEx1_r(ParamName, this, out cookie, out v, out status);
            if (status >= 0)
            {
                _isValid = true;
                SetValue((int)v);
                subscribeCookie = cookie;

                object target;
                Source.FindParameter_r(ParamName, out target, out status);
                OnValueChangeEvent(new ValueChangeEventArgs(v, 0, ChangeType.Initial, target));
            }
        }

        public void UnsubscribeEx()
        {
            if (Source == null) return;

            int status;
            Source.CloseSubscriptionEx_r(ParamName, subscribeCookie, out status);
            if (status >= 0)
                subscribeCookie = 0;
        }

        public IParameterProxy Initialize(string parameterPath, string paramName)
        {
            ParamName = paramName;
            return Initialize(parameterPath + paramName);
        }

        /// <summary>
        /// Same write-back rule as the string proxy.
        /// </summary>
        public override void AcceptChanges()
        {
            if (LocalParameter)
            {
                int stat;
                Source.SetParameter_r(ParamName, GetValue(), out stat);
                RejectChanges();
            }
            else
                base.AcceptChanges();
        }

        public bool IsValid2()
        {
            return IsValid() || _isValid;
        }

        bool _isValid;

        #region ILocalParameter Members

        public bool LocalParameter
        {
            get { return Source != null && !string.IsNullOrEmpty(ParamName); }
        }

        public IParameterProviderDN Source { get; set; }

        public string ParamName { get; set; }

        #endregion
    }
    /// <summary>
    /// A double version of LocalWpfStringParameter; the subscribed value must be a boxed double.
    /// </summary>
    public class LocalDoubleParameterProxy : DoubleParameterProxy, ILocalParameter
    {
        /// <summary>
        /// The subscribe steps match the string proxy, with the value unboxed as double.
        /// </summary>
        public void SubscribeEx()
        {
            if (Source == null) return;

            int cookie, status;
            object v;
            Source.SubscribeEx1_r(ParamName, this, out cookie, out v, out status);
            if (status >= 0)
            {
                _isValid = true;
                SetValue((double)v);
                subscribeCookie = cookie;

                object target;
                Source.FindParameter_r(ParamName, out target, out status);
                OnValueChangeEvent(new ValueChangeEventArgs(v, 0, ChangeType.Initial, target));
            }
        }

        public void UnsubscribeEx()
        {
            if (Source == null) return;

            int status;
            Source.CloseSubscriptionEx_r(ParamName, subscribeCookie, out status);
            if (status >= 0)
                subscribeCookie = 0;
        }

        public IParameterProxy Initialize(string parameterPath, string paramName)
        {
            ParamName = paramName;
            return Initialize(parameterPath + paramName);
        }

        /// <summary>
        /// Same write-back rule as the string proxy.
        /// </summary>
        public override void AcceptChanges()
        {
            if (LocalParameter)
            {
                int stat;
                Source.SetParameter_r(ParamName, GetValue(), out stat);
                RejectChanges();
            }
            else
                base.AcceptChanges();
        }

        public bool IsValid2()
        {
            return IsValid() || _isValid;
        }

        bool _isValid;

        #region ILocalParameter Members

        public bool LocalParameter
        {
            get { return Source != null && !string.IsNullOrEmpty(ParamName); }
        }

        public IParameterProviderDN Source { get; set; }

        public string ParamName { get; set; }

        #endregion
    }
    /// <summary>
    /// A bool version of LocalWpfStringParameter; the provider delivers the value as a boxed int.
    /// </summary>
    public class LocalBoolParameterProxy : BoolParameterProxy, ILocalParameter
    {
        public void SubscribeEx()
        {
            if (Source == null) return;

            int cookie, status;
            object v;
            Source.SubscribeEx1_r(ParamName, this, out cookie, out v, out status);
            if (status >= 0)
            {
                _isValid = true;
                // Any nonzero int counts as true.
                SetValue((int)v != 0);
                subscribeCookie = cookie;

                object target;
                Source.FindParameter_r(ParamName, out target, out status);
                OnValueChangeEvent(new ValueChangeEventArgs(v, 0, ChangeType.Initial, target));
                // RejectChanges is called after the Initial event, which only this bool proxy does
                // in SubscribeEx.
                RejectChanges();
            }
        }

        public void UnsubscribeEx()
        {
            if (Source == null) return;

            int status;
            Source.CloseSubscriptionEx_r(ParamName, subscribeCookie, out status);
            if (status >= 0)
                subscribeCookie = 0;
        }

        public IParameterProxy Initialize(string parameterPath, string paramName)
        {
            ParamName = paramName;
            return Initialize(parameterPath + paramName);
        }

        /// <summary>
        /// Same write-back rule as the string proxy.
        /// </summary>
        public override void AcceptChanges()
        {
            if (LocalParameter)
            {
                int stat;
                Source.SetParameter_r(ParamName, GetValue(), out stat);
                RejectChanges();
            }
            else
                base.AcceptChanges();
        }

        public bool IsValid2()
        {
            return IsValid() || _isValid;
        }

        bool _isValid;

        #region ILocalParameter Members

        /// <summary>
        /// Direct access needs both a source and a non-empty name.
        /// </summary>
        public bool LocalParameter
        {
            get { return Source != null && !string.IsNullOrEmpty(ParamName); }
        }

        public IParameterProviderDN Source { get; set; }

        public string ParamName { get; set; }

        #endregion
    }
    #endregion
}

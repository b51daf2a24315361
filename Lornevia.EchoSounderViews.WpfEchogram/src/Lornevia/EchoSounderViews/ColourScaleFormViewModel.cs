/*
 * Backs the colour scale form for one echogram view. It finds the echogram selected in the window
 * manager's mode control and derives a channel id and view name from it. It then binds five
 * parameter proxies under the path WindowManager/<mode control>/<channel>/<view>/: four colour
 * minimums for the different TVG settings and one threshold index. On initialisation each proxy's
 * change event fills the limit and value properties; any other change marks HasChanges. The public
 * properties feed data binding through OnPropertyChanged. On accept, the values either go through
 * the base class for this view or, with ApplyToAllChannels set, are written once at mode-control
 * level.
 */
using System;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.EchoSounderViews
{
    public class ColourScaleFormViewModel : FormControlViewModel
    {
        private IParameterProviderDN _echogram;
        private readonly DoubleParameterProxy _colorMinNoTVG = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _colorMinTVG20 = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _colorMinTVG40 = new DoubleParameterProxy();
        private readonly DoubleParameterProxy _colorMinUserTVG = new DoubleParameterProxy();
        private readonly IntParameterProxy _svThreshold = new IntParameterProxy();
        private double _noTvgMinimumLimit;
        private double _noTvgMaximumLimit;
        private double _tvg20MinimumLimit;
        private double _tvg20MaximumLimit;
        private double _tvg40MinimumLimit;
        private double _tvg40MaximumLimit;
        private double _userTvgMinimumLimit;
        private double _userTvgMaximumLimit;
        private int _thresholdMinimum;
        private int _thresholdMaximum;
        private bool _applyToAllChannels;

        /// <summary>
        /// Constructor
        /// </summary>
        public ColourScaleFormViewModel(IFormService formService)
            : base(formService)
        {
            HelpId = "colour_scale.html";
        }

        /// <summary>
        /// Acquire the needed services
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            // Any exception here is only logged. base.OnAcquireServices is then skipped because it
            // is the last step inside the try, after the proxies have been added to ParameterSet.
            try
            {
                // Find a suitable echogram axis defining a parameter structure
                var windowManager = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                if (windowManager != null)
                {
                    // Only the first IModeControl child is used. Without one, _echogram stays null
                    // and the defaults below apply.
                    var modeControl = windowManager.Children.OfType<IModeControl>().FirstOrDefault();
                    if (modeControl != null)
                        _echogram = modeControl.SelectedEchogram;
                }

                // Get channel id from echogram, if any
                var echogramScreenWinow = _echogram as IScreenWindow;
                // ChannelId is set only when the echogram is a screen window whose info is an
                // IChannelWindowInfo. Otherwise it stays null, and null contributes no characters
                // when InitializeParameters concatenates the path.
                if (echogramScreenWinow != null)
                {
                    object windowParameter;
                    echogramScreenWinow.GetWindowInfo(out windowParameter);
                    var windowInfo = windowParameter as IChannelWindowInfo;
                    if (windowInfo != null)
                        ChannelId = windowInfo.ChannelId;
                }

                // Set upper echogram as default if preferred echogram not found
                ViewName = ParameterText.ScreenManagement2.UpperEchogramString;

                // The echogram's component name overrides the upper-echogram default. ChannelId
                // and ViewName must be final at this point, because InitializeParameters builds
                // every path from them.
                if (_echogram != null) // Set up echogram name
                    ViewName = ((IComponentInfo)_echogram).Name;

                // Initialize echogram parameters
                InitializeParameters();

                base.OnAcquireServices(parameters);
            }
            catch (Exception exception)
            {
                MsgLog.LogDebugMessage("ColourScaleForm:Exception reading parameters. " + exception.Message);
            }
        }

        /// <summary>
        /// Accept changes
        /// </summary>        
        public override bool OnAcceptChanges()
        {
            // With apply-to-all off, or with nothing changed, acceptance for this view's own
            // parameters is left to the base class.
            if (HasChanges && ApplyToAllChannels)
            {
                var server = ParameterSet.Server as IParameterServerDN;
                if (server != null)
                {
                    // This path has no channel or view segments, so the values are written at
                    // mode-control level rather than for this view.
                    string modeControlPath = "WindowManager/" +
                        ParameterText.ScreenManagement2.ModeControlString + "/";

                    int errorCode = 0;

                    // Each value is read from its proxy, which holds the edited value. It is
                    // written under the mode-control path with the same parameter name that the
                    // per-view binding uses.
                    server.SetParameterNC_r(modeControlPath + EKText.ColorMinNoTVGString, _colorMinNoTVG.GetValue(), ref errorCode);

                    server.SetParameterNC_r(modeControlPath + EKText.ColorMinTVG20String, _colorMinTVG20.GetValue(), ref errorCode);

                    server.SetParameterNC_r(modeControlPath + EKText.ColorMinTVG40String, _colorMinTVG40.GetValue(), ref errorCode);

                    server.SetParameterNC_r(modeControlPath + EKText.ColorMinUserString, _colorMinUserTVG.GetValue(), ref errorCode);

                    server.SetParameterNC_r(modeControlPath + EKText.ThresholdIndexString, _svThreshold.GetValue(), ref errorCode);

                    // The per-view set is rejected rather than accepted, and HasChanges is
                    // cleared, so nothing is accepted for this view's own path on this route.
                    ParameterSet.RejectChanges();

                    HasChanges = false;
                }
                // True is returned whenever this branch is taken, including when the server cast
                // yields null and nothing was written.
                return true;
            }

            return base.OnAcceptChanges();
        }

        /// <summary>
        /// Initialize echogram parameters
        /// </summary>
        private void InitializeParameters()
        {
            // Example: with channel id C1 and view name V, each proxy binds to WindowManager/<mode
            // control>/C1/V/ followed by its parameter name.
            string name = "WindowManager/" + ParameterText.ScreenManagement2.ModeControlString + "/" +
                          ChannelId + "/" + ViewName + "/";

            ParameterSet.Add(_colorMinNoTVG.Initialize(name + EKText.ColorMinNoTVGString));
            ParameterSet.Add(_colorMinTVG20.Initialize(name + EKText.ColorMinTVG20String));
            ParameterSet.Add(_colorMinTVG40.Initialize(name + EKText.ColorMinTVG40String));
            ParameterSet.Add(_colorMinUserTVG.Initialize(name + EKText.ColorMinUserString));
            ParameterSet.Add(_svThreshold.Initialize(name + EKText.ThresholdIndexString));

            _colorMinNoTVG.ValueChangeEvent += colorMinNoTVG_ValueChangeEvent;
            _colorMinTVG20.ValueChangeEvent += colorMinTVG20_ValueChangeEvent;
            _colorMinTVG40.ValueChangeEvent += colorMinTVG40_ValueChangeEvent;
            _colorMinUserTVG.ValueChangeEvent += colorMinUserTVG_ValueChangeEvent;
            _svThreshold.ValueChangeEvent += svThreshold_ValueChangeEvent;

            // The flag is cleared once every proxy is bound, so the form starts with no pending
            // changes. Later non-initialisation events set it again.
            HasChanges = false;
        }

        /// <summary>
        /// No TVG changed
        /// </summary>
        void colorMinNoTVG_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // An Initialized event carries the parameter's limits and current value, which are
            // copied into the bound properties. Any other change type only marks the form as
            // changed. The unboxing casts need boxed doubles; any other boxed type throws
            // InvalidCastException.
            if (args.changeType == ChangeType.Initialized)
            {
                NoTvgMinimumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
                NoTvgMaximumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
                MinNoTvg = (double)args.parameterValue;
            }
            else
                HasChanges = true;
        }

        /// <summary>
        /// 20log r changed
        /// </summary>
        void colorMinTVG20_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // This follows the same pattern as the no-TVG handler, but for the 20 log r colour
            // minimum and its limits.
            if (args.changeType == ChangeType.Initialized)
            {
                Tvg20MinimumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
                Tvg20MaximumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
                MinTvg20 = (double)args.parameterValue;
            }
            else
                HasChanges = true;
        }

        /// <summary>
        /// 40log r changed
        /// </summary>
        void colorMinTVG40_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // This follows the same pattern as the no-TVG handler, but for the 40 log r colour
            // minimum and its limits.
            if (args.changeType == ChangeType.Initialized)
            {
                Tvg40MinimumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
                Tvg40MaximumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
                MinTvg40 = (double)args.parameterValue;
            }
            else
                HasChanges = true;
        }

        /// <summary>
        /// User log r changed
        /// </summary>
        void colorMinUserTVG_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // This follows the same pattern as the no-TVG handler, but for the user TVG colour
            // minimum and its limits.
            if (args.changeType == ChangeType.Initialized)
            {
                UserTvgMinimumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
                UserTvgMaximumLimit = (double)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
                MinUserTvg = (double)args.parameterValue;
            }
            else
                HasChanges = true;
        }

        /// <summary>
        /// Threshold changed
        /// </summary>
        void svThreshold_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // This works like the colour handlers, except that the limits and value are unboxed as
            // int, so the parameter must deliver boxed ints.
            if (args.changeType == ChangeType.Initialized)
            {
                ThresholdMinimum = (int)args.Attributes[ParameterText.ParamAttributes.Minimum].Value;
                ThresholdMaximum = (int)args.Attributes[ParameterText.ParamAttributes.Maximum].Value;
                Threshold = (int)args.parameterValue;
            }
            else
                HasChanges = true;
        }

        /// <summary>
        /// This is a form-side option only. It is not backed by a parameter proxy, and only
        /// OnAcceptChanges reads it.
        /// </summary>
        public bool ApplyToAllChannels
        {
            get
            {
                return _applyToAllChannels;
            }
            set
            {
                _applyToAllChannels = value;
                OnPropertyChanged("ApplyToAllChannels");
            }
        }

        /// <summary>
        /// The getter reads straight from the proxy, so the binding shows the proxy's current
        /// value, including edits not yet accepted.
        /// </summary>
        public double MinNoTvg
        {
            get
            {
                return _colorMinNoTVG.GetValue();
            }
            set
            {
                // The value is truncated toward zero to one decimal before it is stored. Example:
                // -70.37 becomes -703.7, then -703, then -70.3; 12.38 becomes 12.3.
                _colorMinNoTVG.SetValue((int)(value * 10) / 10.0);
                OnPropertyChanged("MinNoTvg");
            }
        }

        /// <summary>
        /// The limits are plain fields filled from the Initialized event so a bound control can use
        /// them as its range. Setting them does not clamp the current value.
        /// </summary>
        public double NoTvgMinimumLimit
        {
            get
            {
                return _noTvgMinimumLimit;
            }
            set
            {
                _noTvgMinimumLimit = value;
                OnPropertyChanged("NoTvgMinimumLimit");
            }
        }

        public double NoTvgMaximumLimit
        {
            get
            {
                return _noTvgMaximumLimit;
            }
            set
            {
                _noTvgMaximumLimit = value;
                OnPropertyChanged("NoTvgMaximumLimit");
            }
        }

        /// <summary>
        /// This uses the same one-decimal truncation toward zero as MinNoTvg before storing in the
        /// 20 log r proxy.
        /// </summary>
        public double MinTvg20
        {
            get
            {
                return _colorMinTVG20.GetValue();
            }
            set
            {
                _colorMinTVG20.SetValue((int)(value * 10) / 10.0);
                OnPropertyChanged("MinTvg20");
            }
        }

        /// <summary>
        /// Filled from the Minimum attribute when the 20 log r parameter is initialised.
        /// </summary>
        public double Tvg20MinimumLimit
        {
            get
            {
                return _tvg20MinimumLimit;
            }
            set
            {
                _tvg20MinimumLimit = value;
                OnPropertyChanged("Tvg20MinimumLimit");
            }
        }

        public double Tvg20MaximumLimit
        {
            get
            {
                return _tvg20MaximumLimit;
            }
            set
            {
                _tvg20MaximumLimit = value;
                OnPropertyChanged("Tvg20MaximumLimit");
            }
        }

        /// <summary>
        /// This uses the same one-decimal truncation toward zero as MinNoTvg before storing in the
        /// 40 log r proxy.
        /// </summary>
        public double MinTvg40
        {
            get
            {
                return _colorMinTVG40.GetValue();
            }
            set
            {
                _colorMinTVG40.SetValue((int)(value * 10) / 10.0);
                OnPropertyChanged("MinTvg40");
            }
        }

        /// <summary>
        /// Filled from the Minimum attribute when the 40 log r parameter is initialised.
        /// </summary>
        public double Tvg40MinimumLimit
        {
            get
            {
                return _tvg40MinimumLimit;
            }
            set
            {
                _tvg40MinimumLimit = value;
                OnPropertyChanged("Tvg40MinimumLimit");
            }
        }

        public double Tvg40MaximumLimit
        {
            get
            {
                return _tvg40MaximumLimit;
            }
            set
            {
                _tvg40MaximumLimit = value;
                OnPropertyChanged("Tvg40MaximumLimit");
            }
        }

        /// <summary>
        /// This uses the same one-decimal truncation toward zero as MinNoTvg before storing in the
        /// user TVG proxy.
        /// </summary>
        public double MinUserTvg
        {
            get
            {
                return _colorMinUserTVG.GetValue();
            }
            set
            {
                _colorMinUserTVG.SetValue((int)(value * 10) / 10.0);
                OnPropertyChanged("MinUserTvg");
            }
        }

        /// <summary>
        /// Filled from the Minimum attribute when the user TVG parameter is initialised.
        /// </summary>
        public double UserTvgMinimumLimit
        {
            get
            {
                return _userTvgMinimumLimit;
            }
            set
            {
                _userTvgMinimumLimit = value;
                OnPropertyChanged("UserTvgMinimumLimit");
            }
        }

        public double UserTvgMaximumLimit
        {
            get
            {
                return _userTvgMaximumLimit;
            }
            set
            {
                _userTvgMaximumLimit = value;
                OnPropertyChanged("UserTvgMaximumLimit");
            }
        }

        /// <summary>
        /// The threshold is an integer index, so unlike the colour minimums it is stored without
        /// rounding.
        /// </summary>
        public int Threshold
        {
            get
            {
                return _svThreshold.GetValue();
            }
            set
            {
                _svThreshold.SetValue(value);
                OnPropertyChanged("Threshold");
            }
        }

        /// <summary>
        /// Set from the threshold parameter's Minimum attribute on initialisation; it is not
        /// checked against the current value.
        /// </summary>
        public int ThresholdMinimum
        {
            get
            {
                return _thresholdMinimum;
            }
            set
            {
                _thresholdMinimum = value;
                OnPropertyChanged("ThresholdMinimum");
            }
        }

        public int ThresholdMaximum
        {
            get
            {
                return _thresholdMaximum;
            }
            set
            {
                _thresholdMaximum = value;
                OnPropertyChanged("ThresholdMaximum");
            }
        }


        /// <summary>
        /// Filled in OnAcquireServices and read only when building the per-view parameter path.
        /// </summary>
        string ChannelId { get; set; }

        /// <summary>
        /// Defaults to the upper echogram name and becomes the selected echogram's component name
        /// when one is found.
        /// </summary>
        string ViewName { get; set; }
    }
}

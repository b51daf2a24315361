/*
 * Reads and edits the colour scale of one echogram channel: a minimum for each of three TVG modes
 * (20 log, 40 log, none) plus one colour span shared by all three, each held in a local proxy for
 * a parameter on the parameter server. OnAcquireServices resolves the echogram and channel, builds
 * the parameter path and subscribes through InitializeParameters. Server writes then arrive in the
 * value change handlers, which set the slider limits and the displayed values. User edits go
 * through the properties, which write to the proxies and recompute each maximum as minimum plus
 * span. OnAcceptChanges can push the values to all channels before committing, and
 * OnReleaseServices unsubscribes.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.ScreenManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

#endregion

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    /// <summary>
    /// The class handles communication between the ColorScaleEkForm.xaml and the parameter server
    /// </summary>
    [Export(typeof(IViewModel))]
    [ExportViewModel("ColorScaleEkFormViewModel")]
    public class ColorScaleEkFormViewModel : FormControlViewModel
    {
        #region Private Variables
        private string _channelId;
        private string _viewName;
        /// <summary>
        /// The one span proxy feeds all three modes, so a change made through any maximum setter
        /// changes the span used by the other two modes as well.
        /// </summary>
        private readonly LocalDoubleParameterProxy _colorSpan = new LocalDoubleParameterProxy();
        private readonly LocalDoubleParameterProxy _colorScaleMinTVG20 = new LocalDoubleParameterProxy();
        private readonly LocalDoubleParameterProxy _colorScaleMinTVG40 = new LocalDoubleParameterProxy();
        private readonly LocalDoubleParameterProxy _colorScaleMinNoTVG = new LocalDoubleParameterProxy();
        /// <summary>
        /// Maxima have no proxy of their own; each is kept locally as that mode's minimum plus
        /// ColorSpan and is rebuilt whenever either of those is set.
        /// </summary>
        private double _colorScaleMax20;
        private double _colorScaleMax40;
        private double _colorScaleMaxNo;
        private LocalParameterProxySet _parameterProxySet;
        private readonly IFormService _formService;
        /// <summary>
        /// Per-mode bounds for the minimum and maximum sliders, filled by the value change handlers
        /// and the minimum setters.
        /// </summary>
        private double _minimumSliderMinLimit20;
        private double _minimumSliderMaxLimit20;
        private double _maximumSliderMinLimit20;
        private double _maximumSliderMaxLimit20;
        private double _minimumSliderMinLimit40;
        private double _minimumSliderMaxLimit40;
        private double _maximumSliderMinLimit40;
        private double _maximumSliderMaxLimit40;
        private double _minimumSliderMinLimitNo;
        private double _minimumSliderMaxLimitNo;
        private double _maximumSliderMinLimitNo;
        private double _maximumSliderMaxLimitNo;
        private double _colorSpanMinLimit;
        private double _colorSpanMaxLimit;
        /// <summary>
        /// The shared slider range is set only by the 20 log handler, and the 40 log and no TVG
        /// handlers read SliderMaximum as it stands.
        /// </summary>
        private double _sliderMinimum;
        private double _sliderMaximum;
        private bool _applyToAllChannels;
        private System.Windows.Visibility _applyToLayersVisibility;
        private IParameterProviderDN _echogram;
        /// <summary>
        /// Added to the parameter's maximum attribute to get SliderMaximum, so the maximum slider
        /// can reach past the highest allowed minimum; an attribute maximum of 0 gives a
        /// SliderMaximum of 10.
        /// </summary>
        private double _colorSpanAtMax = 10;
        #endregion
        /// <summary>
        /// Default class constructor. Select help file information.
        /// </summary>
        public ColorScaleEkFormViewModel(IFormService formService)
            : base(formService)
        {
            _formService = formService;
            // Help page shown for this form.
            HelpId = "colour_scale.html";

            // Default values for the color span slider
            ColorSpanMinimumLimit = 3;
            ColorSpanMaximumLimit = 90;
        }
        /// <summary>
        /// Gets the required services for the colour scale form.
        /// </summary>
        public override void OnAcquireServices(object[] parameters)
        {
            // Any exception while resolving the echogram or initialising is only logged at debug
            // level, which leaves _parameterProxySet possibly null; OnAcceptChanges and
            // OnReleaseServices check for that.
            try
            {
                // Gets the echogram and channel for the colour scale form.
                if (parameters != null)
                {
                    // The direct casts throw on an argument of the wrong type, and that exception
                    // ends up in the catch below.
                    if (parameters.Length > 0)
                        _echogram = (IParameterProviderDN)parameters[0];//Get from selected sounder

                    if (parameters.Length > 1)
                        _channelId = (string)parameters[1];//Get from selected sounder
                }
                else
                {
                    // Without parameters the echogram comes from the first IModeControl child of
                    // the window manager, and the channel id is then taken from the echogram's
                    // window info below.
                    var windowManager = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                    if (windowManager != null)
                    {
                        var modeControl = windowManager.Children.OfType<IModeControl>().FirstOrDefault();
                        if (modeControl != null)
                        {
                            //Get from selected sounder
                            _echogram = modeControl.SelectedEchogram;
                        }
                    }
                }

                // A channel id that was not passed in is read from the echogram's window info, if
                // the echogram is a screen window that reports channel information.
                if(string.IsNullOrEmpty(_channelId))
                {
                    if (_echogram is IScreenWindow screenWindow)
                    {
                        screenWindow.GetWindowInfo(out object windowInfo);
                        if (windowInfo is IChannelWindowInfo channelInfo)
                            _channelId = channelInfo.ChannelId;
                    }
                }

                // Without an echogram the view name stays at the upper echogram string; otherwise
                // the echogram must also be an IComponentInfo, or the cast throws into the catch.
                _viewName = ScreenManagement2.UpperEchogramString;
                if (_echogram != null)
                    _viewName = ((IComponentInfo)_echogram).Name;

                // Initialize
                InitializeParameters();


            }
            catch (Exception ex)
            {
                // Nothing is rethrown, so the form still opens with whatever state was set up
                // before the failure.
                MsgLog.LogDebugMessage("ColourScaleForm:Exception reading parameters. " + ex.Message);
            }
        }
        /// <summary>
        /// This method is called when the user accepts the changes in the form
        /// </summary>
        public override bool OnAcceptChanges()
        {
            // Change has been made and has to update all channel
            if (HasChanges && ApplyToAllChannels)
            {
                // Only when something changed and apply-to-all is set are the four current local
                // values sent to every channel through the mode control. A failed call is logged
                // and does not stop the other three calls or the commit below.
                var windowManager = ServiceProvider.GetService(typeof(IWindowManager2)) as IComponentInfo;
                if (windowManager != null)
                {
                    var modeControl = windowManager.Children.OfType<IModeControl>().FirstOrDefault();
                    if (modeControl != null)
                    {
                        // GetValue returns the proxy's local value, which may not yet be
                        // committed, so the other channels get the edited value before
                        // AcceptChanges runs.
                        if (!modeControl.ApplyToAllChannels(_colorScaleMinTVG20.ParamName, _colorScaleMinTVG20.GetValue()))
                        {
                            MsgLog.LogDebugMessage("Failed to set Apply to all for " + _colorScaleMinTVG20.ParamName);
                        }
                        if (!modeControl.ApplyToAllChannels(_colorScaleMinTVG40.ParamName, _colorScaleMinTVG40.GetValue()))
                        {
                            MsgLog.LogDebugMessage("Failed to set Apply to all for " + _colorScaleMinTVG40.ParamName);
                        }
                        if (!modeControl.ApplyToAllChannels(_colorScaleMinNoTVG.ParamName, _colorScaleMinNoTVG.GetValue()))
                        {
                            MsgLog.LogDebugMessage("Failed to set Apply to all for " + _colorScaleMinNoTVG.ParamName);
                        }
                        if (!modeControl.ApplyToAllChannels(_colorSpan.ParamName,  _colorSpan.GetValue()))
                        {
                            MsgLog.LogDebugMessage("Failed to set Apply to all for " + _colorSpan.ParamName);
                        }
                    }
                }
            }

            // Commits the local proxy values to the server only if initialisation built a set with
            // parameters in it; after a failed acquire or a release, nothing is written.
            if (_parameterProxySet != null && _parameterProxySet.Parameters != null && _parameterProxySet.Parameters.Count > 0)
            {
                _parameterProxySet.AcceptChanges();
            }
            // Returns true even when an apply-to-all call failed.
            return true;
        }
        /// <summary>
        /// Release the parameter subscriptions of the form.
        /// </summary>
        public override void OnReleaseServices()
        {
            // Unsubscribes before clearing the list so that every proxy is still in the set when
            // it is detached. Nulling the field makes a later accept skip the commit.
            if (_parameterProxySet != null)
            {
                _parameterProxySet.Unsubscribe();
                _parameterProxySet.Parameters.Clear();
                _parameterProxySet = null;
            }
        }
        /// <summary>
        /// Initializes the different parameters
        /// </summary>
        private void InitializeParameters()
        {
            //WindowManager/ModeControl/Sounder/Upper Echogram/Parameter name
            var path = "WindowManager/" + ScreenManagement2.ModeControlString + "/" + _channelId + "/" + _viewName + "/";

            // Builds a proxy set on the parameter server, with each proxy initialised under the
            // path WindowManager/<mode control>/<channel>/<view>/ and added to the set.
            _parameterProxySet = new LocalParameterProxySet(ServiceProvider.GetService(typeof(IParameterServerDN)));
            _parameterProxySet.Add(_colorScaleMinTVG20.Initialize(path, EKText.ColorMinTVG20String));
            _parameterProxySet.Add(_colorScaleMinTVG40.Initialize(path, EKText.ColorMinTVG40String));
            _parameterProxySet.Add(_colorScaleMinNoTVG.Initialize(path, EKText.ColorMinNoTVGString));
            _parameterProxySet.Add(_colorSpan.Initialize(path, EKText.ColorSpanString));

            // The handlers are attached before Subscribe so that any value notification raised by
            // the subscription reaches them. HasChanges is cleared after this, so setup counts as
            // no edit.
            _parameterProxySet.SetDirectSource(_echogram);
            _colorSpan.ValueChangeEvent += ColorSpanValueChangeEvent;
            _colorScaleMinTVG20.ValueChangeEvent += ColorScaleMinTVG20_ValueChangeEvent;
            _colorScaleMinTVG40.ValueChangeEvent += ColorScaleMinTVG40_ValueChangeEvent;
            _colorScaleMinNoTVG.ValueChangeEvent += ColorScaleMinNoTVG_ValueChangeEvent;

            _parameterProxySet.Subscribe(FormViewModel.ServerApplicationPrefix);



            //Reset HasChanges
            HasChanges = false;
        }
        /// <summary>
        /// OnLoadMenuConfig will be called when the window is loaded.
        /// This is where window specific menu configurations should be managed.
        /// </summary>
        /// <param name="menuNode">MenuNode Config</param>
        public override void OnLoadMenuConfig(XmlNode menuNode)
        {
            // Read the attributes for this menu item
            string attributeValue = XmlUtilities.GetXmlAttribute(menuNode, "HideApplyToLayers");

            // Only the exact value "1" hides the apply-to-layers control. A missing or different
            // attribute leaves the field at its default, Visible.
            if (string.IsNullOrEmpty(attributeValue) == false && attributeValue == "1")
            {
                ApplyToLayersVisibility = System.Windows.Visibility.Collapsed;
            }

            base.OnLoadMenuConfig(menuNode);
        }
        private void ColorSpanValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A DirectWrite is mirrored into the UI through the ColorSpan setter, which also
            // rebuilds all three maxima. Any other kind of change only marks the form as edited.
            if (args.changeType == ChangeType.DirectWrite)
            {
                this.ColorSpan = (double)args.parameterValue;
            }
            else
            {
                HasChanges = true;
            }
        }
        /// <summary>
        /// Get the parameter from the parameter server and set update the minimumvalue for colour scale
        /// </summary>
        private void ColorScaleMinTVG20_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The parameter's Minimum and Maximum attributes and its value must be boxed doubles,
            // or the unboxing casts throw. For example, with attributes -100 and 0 and a value of
            // -70, the slider range is -100 to 10 and the maximum slider gets -67 to min(20, 10) =
            // 10, before the minimum setter below narrows these again.
            if (args.changeType == ChangeType.DirectWrite)
            {
                SliderMinimum = (double)args.Attributes[ParamAttributes.Minimum].Value;
                SliderMaximum = (double)args.Attributes[ParamAttributes.Maximum].Value + _colorSpanAtMax;

                MinimumSliderMinimumLimit20 = (double)args.Attributes[ParamAttributes.Minimum].Value;
                MinimumSliderMaximumLimit20 = (double)args.Attributes[ParamAttributes.Maximum].Value;

                MaximumSliderMinimumLimit20 = (double)args.parameterValue + ColorSpanMinimumLimit;
                MaximumSliderMaximumLimit20 = Math.Min((double)args.parameterValue + ColorSpanMaximumLimit, SliderMaximum);


                // Goes through the property, so the value is truncated to an int, clamped to the
                // limit set just above and written back to the proxy. The setter then resets the
                // maximum slider's lower bound to the minimum itself, so it becomes -70 rather
                // than -67.
                ColorScaleMinimumLimit20 = (double)args.parameterValue;
            }
            else
            {
                HasChanges = true;
            }
        }
        /// <summary>
        /// Works like the 20 log handler but leaves the shared slider range alone, so its upper
        /// bounds use whatever SliderMaximum the 20 log handler last set, or 0 if that handler has
        /// not run yet.
        /// </summary>
        private void ColorScaleMinTVG40_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.DirectWrite)
            {
                MinimumSliderMinimumLimit40 = (double)args.Attributes[ParamAttributes.Minimum].Value;
                MinimumSliderMaximumLimit40 = (double)args.Attributes[ParamAttributes.Maximum].Value;

                MaximumSliderMinimumLimit40 = (double)args.parameterValue + ColorSpanMinimumLimit;
                MaximumSliderMaximumLimit40 = Math.Min((double)args.parameterValue + ColorSpanMaximumLimit, SliderMaximum);

                ColorScaleMinimumLimit40 = (double)args.parameterValue;
            }
            else
            {
                HasChanges = true;
            }
        }
        /// <summary>
        /// Works like the 40 log handler, for the no TVG minimum.
        /// </summary>
        private void ColorScaleMinNoTVG_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.DirectWrite)
            {
                MinimumSliderMinimumLimitNo = (double)args.Attributes[ParamAttributes.Minimum].Value;
                MinimumSliderMaximumLimitNo = (double)args.Attributes[ParamAttributes.Maximum].Value;

                MaximumSliderMinimumLimitNo = (double)args.parameterValue + ColorSpanMinimumLimit;
                MaximumSliderMaximumLimitNo = Math.Min((double)args.parameterValue + ColorSpanMaximumLimit, SliderMaximum);

                ColorScaleMinimumLimitNo = (double)args.parameterValue;
            }
            else
            {
                HasChanges = true;
            }
        }
        /// <summary>
        /// Properties. Set value for colour scale minimum, 20 log TVG
        /// </summary>
        public double ColorScaleMinimumLimit20
        {
            // Reads the proxy's local value, so an edit shows before it is committed.
            get { return _colorScaleMinTVG20.GetValue(); }
            set
            {
                // The int cast truncates toward zero (-70.6 becomes -70), and the result is
                // clamped to the minimum slider's upper bound. The maximum and the maximum
                // slider's bounds are then rebuilt from the value read back from the proxy.
                _colorScaleMinTVG20.SetValue(Math.Min((int)value, MinimumSliderMaximumLimit20));
                OnPropertyChanged("ColorScaleMinimumLimit20");
                _colorScaleMax20 = ColorScaleMinimumLimit20 + ColorSpan;
                OnPropertyChanged("ColorScaleMaximumLimit20");


                MaximumSliderMinimumLimit20 = ColorScaleMinimumLimit20;
                MaximumSliderMaximumLimit20 = Math.Min(ColorScaleMinimumLimit20 + ColorSpanMaximumLimit, SliderMaximum);
            }
        }
        /// <summary>
        /// Properties. Set value for colour scale maximum, 20 log TVG
        /// </summary>
        public double ColorScaleMaximumLimit20
        {
            get
            {
                return _colorScaleMax20;
            }
            set
            {
                // Truncates the requested maximum, derives span = maximum - minimum, clamps the
                // span to the span limits and rebuilds the maximum from it. With a minimum of -70,
                // a request of -75.4 gives a span of -5, which is raised to 3, so the maximum
                // becomes -67; a request of 30 gives 100, which is cut to 90, so the maximum
                // becomes 20.
                _colorScaleMax20 = (int)value;

                double setValue = _colorScaleMax20 - ColorScaleMinimumLimit20;
                if (setValue > ColorSpanMaximumLimit)
                {
                    setValue = ColorSpanMaximumLimit;
                    _colorScaleMax20 = setValue + ColorScaleMinimumLimit20;
                }
                if (setValue < ColorSpanMinimumLimit)
                {
                    setValue = ColorSpanMinimumLimit;
                    _colorScaleMax20 = setValue + ColorScaleMinimumLimit20;
                }
                // This writes the shared span, but the cached 40 log and no TVG maxima are not
                // rebuilt here; they follow the new span the next time their minimum or ColorSpan
                // is set.
                _colorSpan.SetValue(setValue);

                OnPropertyChanged("ColorScaleMaximumLimit20");
                OnPropertyChanged("ColorSpan");
            }
        }
        /// <summary>
        /// Properties. Set value for colour scale minimum, 40 log TVG
        /// </summary>
        public double ColorScaleMinimumLimit40
        {
            get
            {
                return _colorScaleMinTVG40.GetValue();
            }
            set
            {
                // Same truncate, clamp and rebuild sequence as the 20 log minimum, using the 40
                // log limits.
                _colorScaleMinTVG40.SetValue(Math.Min((int)value, MinimumSliderMaximumLimit40));

                OnPropertyChanged("ColorScaleMinimumLimit40");
                _colorScaleMax40 = ColorScaleMinimumLimit40 + ColorSpan;
                OnPropertyChanged("ColorScaleMaximumLimit40");

                MaximumSliderMinimumLimit40 = ColorScaleMinimumLimit40;
                MaximumSliderMaximumLimit40 = Math.Min(ColorScaleMinimumLimit40 + ColorSpanMaximumLimit, SliderMaximum);
            }
        }
        /// <summary>
        /// Properties. Set value for colour scale maximum, 40 log TVG
        /// </summary>
        public double ColorScaleMaximumLimit40
        {
            get
            {
                return _colorScaleMax40;
            }
            set
            {
                // Same span derivation and clamping as the 20 log maximum, relative to the 40 log
                // minimum.
                _colorScaleMax40 = (int)value;
                double setValue = _colorScaleMax40 - ColorScaleMinimumLimit40;
                if (setValue > ColorSpanMaximumLimit)
                {
                    setValue = ColorSpanMaximumLimit;
                    _colorScaleMax40 = setValue + ColorScaleMinimumLimit40;
                }
                if (setValue < ColorSpanMinimumLimit)
                {
                    setValue = ColorSpanMinimumLimit;
                    _colorScaleMax40 = setValue + ColorScaleMinimumLimit40;
                }
                _colorSpan.SetValue(setValue);

                OnPropertyChanged("ColorScaleMaximumLimit40");
                OnPropertyChanged("ColorSpan");
            }
        }
        /// <summary>
        /// Properties. Set value for colour scale minimum, no TVG
        /// </summary>
        public double ColorScaleMinimumLimitNo
        {
            get { return _colorScaleMinNoTVG.GetValue(); }
            set
            {
                // Same truncate, clamp and rebuild sequence as the 20 log minimum, using the no
                // TVG limits.
                _colorScaleMinNoTVG.SetValue(Math.Min((int)value, MinimumSliderMaximumLimitNo));
                OnPropertyChanged("ColorScaleMinimumLimitNo");
                _colorScaleMaxNo = ColorScaleMinimumLimitNo + ColorSpan;
                OnPropertyChanged("ColorScaleMaximumLimitNo");


                MaximumSliderMinimumLimitNo = ColorScaleMinimumLimitNo;
                MaximumSliderMaximumLimitNo = Math.Min(ColorScaleMinimumLimitNo + ColorSpanMaximumLimit, SliderMaximum);
            }
        }
        /// <summary>
        /// Properties. Set value for colour scale maximum, no TVG
        /// </summary>
        public double ColorScaleMaximumLimitNo
        {
            get
            {
                return _colorScaleMaxNo;
            }
            set
            {
                // Same span derivation and clamping as the 20 log maximum, relative to the no TVG
                // minimum.
                _colorScaleMaxNo = (int)value;

                double setValue = _colorScaleMaxNo - ColorScaleMinimumLimitNo;
                if (setValue > ColorSpanMaximumLimit)
                {
                    setValue = ColorSpanMaximumLimit;
                    _colorScaleMaxNo = setValue + ColorScaleMinimumLimitNo;
                }
                if (setValue < ColorSpanMinimumLimit)
                {
                    setValue = ColorSpanMinimumLimit;
                    _colorScaleMaxNo = setValue + ColorScaleMinimumLimitNo;
                }
                _colorSpan.SetValue(setValue);

                OnPropertyChanged("ColorScaleMaximumLimitNo");
                OnPropertyChanged("ColorSpan");
            }
        }
        /// <summary>
        /// This is the span between the colour scale minimum and maximum
        /// </summary>
        public double ColorSpan
        {
            // Reads the shared span proxy that the three maxima are built from.
            get { return _colorSpan.GetValue(); }
            set
            {
                // The value is truncated but not clamped here; clamping to the span limits happens
                // only in the maximum setters. After the write, all three maxima are rebuilt from
                // their own minimum, so with minimums of -70, -60 and -80 a span of 20 gives
                // maxima of -50, -40 and -60.
                _colorSpan.SetValue((int)value);
                OnPropertyChanged("ColorSpan");

                _colorScaleMax20 = ColorScaleMinimumLimit20 + ColorSpan;
                OnPropertyChanged("ColorScaleMaximumLimit20");
                _colorScaleMax40 = ColorScaleMinimumLimit40 + ColorSpan;
                OnPropertyChanged("ColorScaleMaximumLimit40");
                _colorScaleMaxNo = ColorScaleMinimumLimitNo + ColorSpan;
                OnPropertyChanged("ColorScaleMaximumLimitNo");
            }
        }
        /// <summary>
        /// Slider information
        /// </summary>
        public double SliderMinimum
        {
            get
            {
                return _sliderMinimum;
            }
            set
            {
                // Set only by the 20 log handler, from the parameter's Minimum attribute.
                _sliderMinimum = value;
                OnPropertyChanged("SliderMinimum");
            }
        }
        public double SliderMaximum
        {
            get
            {
                return _sliderMaximum;
            }
            set
            {
                // Set only by the 20 log handler, to the Maximum attribute plus _colorSpanAtMax.
                // It also caps the maximum slider's upper bound in every mode.
                _sliderMaximum = value;
                OnPropertyChanged("SliderMaximum");
            }
        }
        /// <summary>
        /// Slider limits for the colour scale minimum and maximum
        /// </summary>
        public double MinimumSliderMinimumLimit20
        {
            get
            {
                return _minimumSliderMinLimit20;
            }
            set
            {
                // This and the following limit properties only store and notify; their values come
                // from the handlers and the minimum setters.
                _minimumSliderMinLimit20 = value;
                OnPropertyChanged("MinimumSliderMinimumLimit20");
            }
        }
        public double MinimumSliderMaximumLimit20
        {
            get
            {
                return _minimumSliderMaxLimit20;
            }
            set
            {
                // Also clamps ColorScaleMinimumLimit20 in its setter, so it must be set before
                // that property, as the 20 log handler does.
                _minimumSliderMaxLimit20 = value;
                OnPropertyChanged("MinimumSliderMaximumLimit20");
            }
        }
        public double MaximumSliderMinimumLimit20
        {
            get
            {
                return _maximumSliderMinLimit20;
            }
            set
            {
                _maximumSliderMinLimit20 = value;
                OnPropertyChanged("MaximumSliderMinimumLimit20");
            }
        }
        public double MaximumSliderMaximumLimit20
        {
            get
            {
                return _maximumSliderMaxLimit20;
            }
            set
            {
                _maximumSliderMaxLimit20 = value;
                OnPropertyChanged("MaximumSliderMaximumLimit20");
            }
        }
        public double MinimumSliderMinimumLimit40
        {
            get
            {
                return _minimumSliderMinLimit40;
            }
            set
            {
                _minimumSliderMinLimit40 = value;
                OnPropertyChanged("MinimumSliderMinimumLimit40");
            }
        }
        public double MinimumSliderMaximumLimit40
        {
            get
            {
                return _minimumSliderMaxLimit40;
            }
            set
            {
                // Clamps ColorScaleMinimumLimit40; the 40 log handler sets it before that
                // property.
                _minimumSliderMaxLimit40 = value;
                OnPropertyChanged("MinimumSliderMaximumLimit40");
            }
        }
        public double MaximumSliderMinimumLimit40
        {
            get
            {
                return _maximumSliderMinLimit40;
            }
            set
            {
                _maximumSliderMinLimit40 = value;
                OnPropertyChanged("MaximumSliderMinimumLimit40");
            }
        }
        public double MaximumSliderMaximumLimit40
        {
            get
            {
                return _maximumSliderMaxLimit40;
            }
            set
            {
                _maximumSliderMaxLimit40 = value;
                OnPropertyChanged("MaximumSliderMaximumLimit40");
            }
        }
        public double MinimumSliderMinimumLimitNo
        {
            get
            {
                return _minimumSliderMinLimitNo;
            }
            set
            {
                _minimumSliderMinLimitNo = value;
                OnPropertyChanged("MinimumSliderMinimumLimitNo");
            }
        }
        public double MinimumSliderMaximumLimitNo
        {
            get
            {
                return _minimumSliderMaxLimitNo;
            }
            set
            {
                // Clamps ColorScaleMinimumLimitNo; the no TVG handler sets it before that
                // property.
                _minimumSliderMaxLimitNo = value;
                OnPropertyChanged("MinimumSliderMaximumLimitNo");
            }
        }
        public double MaximumSliderMinimumLimitNo
        {
            get
            {
                return _maximumSliderMinLimitNo;
            }
            set
            {
                _maximumSliderMinLimitNo = value;
                OnPropertyChanged("MaximumSliderMinimumLimitNo");
            }
        }
        public double MaximumSliderMaximumLimitNo
        {
            get
            {
                return _maximumSliderMaxLimitNo;
            }
            set
            {
                _maximumSliderMaxLimitNo = value;
                OnPropertyChanged("MaximumSliderMaximumLimitNo");
            }
        }
        /// <summary>
        /// These are the limits for the colour span
        /// </summary>
        public double ColorSpanMinimumLimit
        {
            get
            {
                return _colorSpanMinLimit;
            }
            set
            {
                // Starts at 3 from the constructor. It is the floor for the span in the maximum
                // setters and the offset for the maximum slider's lower bound in the handlers.
                _colorSpanMinLimit = value;
                OnPropertyChanged("ColorSpanMinimumLimit");
            }
        }
        public double ColorSpanMaximumLimit
        {
            get
            {
                return _colorSpanMaxLimit;
            }
            set
            {
                // Starts at 90 from the constructor. It caps the span in the maximum setters and,
                // added to a minimum, the maximum slider's upper bound.
                _colorSpanMaxLimit = value;
                OnPropertyChanged("ColorSpanMaximumLimit");
            }
        }

        /// <summary>
        /// Apply to all channels
        /// </summary>
        public bool ApplyToAllChannels
        {
            get
            {
                return _applyToAllChannels;
            }
            set
            {
                // Any assignment marks the form as changed, even one that sets the flag back to
                // false, but apply-to-all only runs when the flag is also true on accept.
                _applyToAllChannels = value;
                HasChanges = true;
                OnPropertyChanged("ApplyToAllChannels");
            }
        }
        /// <summary>
        /// Collapse the apply to all layers if enabled by configuration
        /// </summary>
        public System.Windows.Visibility ApplyToLayersVisibility
        {
            get
            {
                return _applyToLayersVisibility;
            }
            set
            {
                // Bound to the visibility of the apply-to-layers control; only OnLoadMenuConfig
                // sets it, to Collapsed.
                _applyToLayersVisibility = value;
                OnPropertyChanged("ApplyToLayersVisibility");
            }
        }
    }
}

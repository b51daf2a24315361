/*
 * Binds workspace view buttons to three parameters whose paths come from attributes of a menu XML
 * node. The constructor reads the paths and, if a parameter server is found, subscribes proxies
 * for layout mode, zoom and vertical slice. Incoming values are cached in fields and pushed to
 * whichever buttons are attached. Buttons may be attached before or after values arrive, because
 * each Attach call applies the cached value. User toggles flow the other way, through
 * CheckedChanged handlers that write the parameter.
 */
using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// Keeps the layout radio buttons, zoom and vertical-slice toggles in step with their shared
    /// parameters in both directions.
    /// </summary>
    public class SaWorkspaceMenuViewModel
    {
        /// <summary>
        /// Set only in the constructor and used only as the Initialize paths for the three proxies.
        /// </summary>
        private readonly string _workspaceModePath;
        private readonly string _workspaceZoomViewPath;
        private readonly string _workspaceVerticalSliceViewPath;

        private IButtonBuilder _zoomButton;
        private IButtonBuilder _verticalSliceButton;

        /// <summary>
        /// Cached last values. Null means no value has arrived yet, and the Attach methods then
        /// leave the button's state as it is.
        /// </summary>
        private string _workspaceModeValue;
        private bool? _zoomViewValue;
        private bool? _verticalSliceViewValue;

        private const string ZoomViewButtonName = "ZoomView";
        private const string VerticalSliceViewButtonName = "VerticalSliceView";

        /// <summary>
        /// Not readonly, so the internal InitializeParameters overload can swap in other proxies
        /// before the handlers are hooked.
        /// </summary>
        private IStringParameterProxy _parameterWorkspaceMode = new StringParameterProxy();
        private IBoolParameterProxy _parameterZoomView = new BoolParameterProxy();
        private IBoolParameterProxy _parameterVerticalSliceView = new BoolParameterProxy();

        /// <summary>
        /// The 7 is only an initial capacity, not a limit. Keys are view names. _allButtons also
        /// holds the fixed zoom and vertical-slice names.
        /// </summary>
        private readonly Dictionary<string, IButtonBuilder> _radioButtonList = new Dictionary<string, IButtonBuilder>(7);
        private readonly Dictionary<string, IButtonBuilder> _allButtons = new Dictionary<string, IButtonBuilder>(7);

        public SaWorkspaceMenuViewModel(XmlNode menuItemNode, IServiceLocator serviceLocator)
        {
            _workspaceModePath = XmlUtilities.GetXmlAttribute(menuItemNode, "WorkspaceModePath");
            _workspaceZoomViewPath = XmlUtilities.GetXmlAttribute(menuItemNode, "ZoomViewPath");
            _workspaceVerticalSliceViewPath = XmlUtilities.GetXmlAttribute(menuItemNode, "VerticalSliceViewPath");

            IParameterServerDN parameterServer = serviceLocator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
            // Without a parameter server nothing is subscribed, so the cached values stay null and
            // attached buttons keep the state they start with.
            if (parameterServer != null)
                InitializeParameters(parameterServer);

        }

        private void InitializeParameters(IParameterServerDN parameterServer)
        {
            // Passing null for all three proxies keeps the proxies created with the fields.
            InitializeParameters(new ParameterProxySet(parameterServer), null, null, null);
        }

        /// <summary>
        /// Null proxies keep the defaults created with the fields, so callers can inject only some
        /// of them.
        /// </summary>
        internal void InitializeParameters(IParameterProxySet parameterProxySet, IStringParameterProxy parameterWorkspaceMode, IBoolParameterProxy parameterZoom, IBoolParameterProxy parameterVerticalSlice)
        {
            if (parameterWorkspaceMode != null)
                _parameterWorkspaceMode = parameterWorkspaceMode;

            if (parameterZoom != null)
                _parameterZoomView = parameterZoom;

            if (parameterVerticalSlice != null)
                _parameterVerticalSliceView = parameterVerticalSlice;

            if (parameterProxySet != null)
            {
                // Proxies are initialized and added, and their handlers hooked, before Subscribe
                // and PollValues, so the first values already reach the handlers.
                parameterProxySet.Add(_parameterWorkspaceMode.Initialize(_workspaceModePath));
                parameterProxySet.Add(_parameterZoomView.Initialize(_workspaceZoomViewPath));
                parameterProxySet.Add(_parameterVerticalSliceView.Initialize(_workspaceVerticalSliceViewPath));

                _parameterWorkspaceMode.ValueChangeEvent += ParameterWorkspaceModeValueChangeEvent;
                _parameterZoomView.ValueChangeEvent += ParameterZoomViewValueChangeEvent;
                _parameterVerticalSliceView.ValueChangeEvent += ParameterVerticalSliceViewValueChangeEvent;

                // PollValues after Subscribe delivers the current values at once; they are kept so
                // buttons attached later start in the same state.
                parameterProxySet.Subscribe("Local");
                parameterProxySet.PollValues();
            }
            else
                MsgLog.LogDebugMessage("SaWorkspaceMenuViewModel: parameterProxySet was null");
        }

        internal void ParameterVerticalSliceViewValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // The value is unboxed as an int. 1 gives true, and any other number, such as 0 or 2,
            // gives false.
            _verticalSliceViewValue = ((int)args.parameterValue == 1);
            if (_verticalSliceButton != null)
                _verticalSliceButton.IsChecked = _verticalSliceViewValue.Value;
        }

        internal void ParameterZoomViewValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _zoomViewValue = ((int)args.parameterValue == 1);
            if (_zoomButton != null)
                _zoomButton.IsChecked = _zoomViewValue.Value;
        }

        /// <summary>
        /// Runs even when no radio buttons are attached, so the mode is still cached for
        /// AttachStateButton. A key that matches no attached button leaves every radio button
        /// unchecked, but the key is still stored.
        /// </summary>
        internal void ParameterWorkspaceModeValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Clear radiobuttons
            foreach (var button in _radioButtonList.Values)
                button.IsChecked = false;

            // Mark the checked radiobutton
            string key = (string)args.parameterValue;
            _workspaceModeValue = key;
            if (_radioButtonList.ContainsKey(key))
            {
                IButtonBuilder radioButton = _radioButtonList[key];
                if (radioButton != null)
                    radioButton.IsChecked = true;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a viewName is attached twice.
        /// </summary>
        public void AttachStateButton(IButtonBuilder buttonBuilder, string viewName)
        {
            if (buttonBuilder != null)
            {
                // Registered in both maps: the radio map drives exclusivity and the full map is
                // exposed through ButtonList.
                _radioButtonList.Add(viewName, buttonBuilder);
                _allButtons.Add(viewName, buttonBuilder);

                // The name doubles as the workspace mode value written back to the parameter.
                buttonBuilder.Name = viewName;
                // The cached mode is applied before CheckedChanged is hooked, so this initial
                // check does not write the mode back to the parameter.
                if (_workspaceModeValue != null && viewName == _workspaceModeValue)
                    buttonBuilder.IsChecked = true;
                buttonBuilder.CheckedChanged += ButtonWorkspaceStateCheckedChanged;
            }
            else
                MsgLog.LogDebugMessage("AttachStatebutton: buttonBuilder is null.");
        }

        public void AttachZoomButton(IButtonBuilder buttonBuilder)
        {
            if (buttonBuilder != null)
            {
                _zoomButton = buttonBuilder;
                _zoomButton.Name = ZoomViewButtonName;
                // As with state buttons, the cached value is applied before the handler is
                // attached, so nothing is written back here. With no value yet, the button keeps
                // its own state.
                if (_zoomViewValue.HasValue)
                    _zoomButton.IsChecked = _zoomViewValue.Value;
                _zoomButton.CheckedChanged += ButtonZoomViewCheckedChanged;
                _allButtons.Add(ZoomViewButtonName, buttonBuilder);
            }
            else
                MsgLog.LogDebugMessage("AttachZoomButton: buttonBuilder is null.");
        }

        internal void ButtonZoomViewCheckedChanged(object sender, System.EventArgs e)
        {
            var buttonBuilder = sender as IButtonBuilder;

            if (buttonBuilder != null)
            {
                // Writing the checked state back can echo a value-change event that sets the same
                // state again.
                _parameterZoomView.SetValue(buttonBuilder.IsChecked);
                _parameterZoomView.AcceptChanges();
            }
            else
                MsgLog.LogDebugMessage("ButtonZoomViewCheckedChanged: buttonBuilder is null.");


        }

        public void AttachVerticalSliceButton(IButtonBuilder buttonBuilder)
        {
            if (buttonBuilder != null)
            {
                _verticalSliceButton = buttonBuilder;
                _verticalSliceButton.Name = VerticalSliceViewButtonName;
                if (_verticalSliceViewValue.HasValue)
                    _verticalSliceButton.IsChecked = _verticalSliceViewValue.Value;
                _verticalSliceButton.CheckedChanged += ButtonVerticalSliceViewCheckedChanged;
                _allButtons.Add(VerticalSliceViewButtonName, buttonBuilder);  
            }
            else
                MsgLog.LogDebugMessage("AttachVerticalSliceButton: buttonBuilder is null.");
        }

        internal void ButtonVerticalSliceViewCheckedChanged(object sender, System.EventArgs e)
        {
            var buttonBuilder = sender as IButtonBuilder;

            if (buttonBuilder != null)
            {
                // Same write pattern as zoom. The button's current checked state, true or false,
                // is set and then committed with AcceptChanges.
                _parameterVerticalSliceView.SetValue(buttonBuilder.IsChecked);
                _parameterVerticalSliceView.AcceptChanges();
            }
            else
                MsgLog.LogDebugMessage("ButtonVerticalSliceViewCheckedChanged: buttonBuilder is null.");
        }

        internal void ButtonWorkspaceStateCheckedChanged(object sender, System.EventArgs e)
        {
            var buttonBuilder = sender as IButtonBuilder;
            
            if (buttonBuilder != null)
            {
                // Only the newly checked button writes the mode; the unchecking of the previous
                // one is ignored.
                if (buttonBuilder.IsChecked)
                {
                    // The Name set in AttachStateButton is what goes into the parameter. The view
                    // name and the mode value must match for the returning value-change event to
                    // find and check this button.
                    _parameterWorkspaceMode.SetValue(buttonBuilder.Name);
                    _parameterWorkspaceMode.AcceptChanges();
                }
            }
            else
                MsgLog.LogDebugMessage("ButtonWorkspaceStateCheckedChanged: buttonBuilder is null.");
        }

        /// <summary>
        /// Returns the live dictionary itself, so later Attach calls show up in it and callers can
        /// change it.
        /// </summary>
        public IDictionary<string, IButtonBuilder> ButtonList { get { return _allButtons; } }
    }
}

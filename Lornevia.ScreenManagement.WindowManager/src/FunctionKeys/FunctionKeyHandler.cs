/*
 * Binds configured keyboard keys to actions and runs them when the main window receives a key
 * press. LoadConfiguration reads each FunctionKey entry and turns its Function text into a
 * delegate through GetDelegate, which also flags which range, power, tilt or bearing parameters
 * are needed. InitializeParameters then connects only those proxies to the parameter server
 * obtained from the service provider and subscribes them. Track, marker and priority keys forward
 * text commands to the imported external command controller. The other keys step a parameter up or
 * down and accept the change, and ReleaseServices detaches the key handler and tears down the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ScreenManagement.WindowManager.FunctionKeys
{
    [Export(typeof(IFunctionKeyHandler))]
    [ExportViewModel("FunctionKeyHandler")]
    // ReSharper disable once InconsistentNaming
    internal class FunctionKeyHandler : IFunctionKeyHandler
    {
        /// <summary>
        /// Holds the delegate run for one key; only ActionCommand is set when the configuration is
        /// loaded.
        /// </summary>
        class KeyAction
        {
            // ReSharper disable UnusedAutoPropertyAccessor.Local
            public string CommandString { get; set; }

            public FunctionKeyDelegate ActionCommand { get; set; }
            // ReSharper restore UnusedAutoPropertyAccessor.Local
        }
        /// <summary>
        /// One action per key; the first configured entry for a key wins and later duplicates are
        /// ignored.
        /// </summary>
        private readonly Dictionary<Key, KeyAction> _keyActions = new Dictionary<Key, KeyAction>();
        /// <summary>
        /// Service provider kept from LoadConfiguration; used to find the parameter server and
        /// handed to each initialized proxy.
        /// </summary>
        private IServiceProvider _integrator;

        #region MEF Import

        /// <summary>
        /// AllowDefault lets composition leave this null when no controller is exported; the
        /// command actions then do nothing.
        /// </summary>
        [Import(typeof(IExternCommandController), AllowDefault = true)]
        // ReSharper disable once UnusedAutoPropertyAccessor.Local
        public IExternCommandController ExternCommandController { get; set; }
        
        #endregion
        #region Parameter proxies

        private readonly DoubleFkParameterProxy _selectedRange = new DoubleFkParameterProxy();
        private readonly DoubleFkParameterProxy _selectedTilt = new DoubleFkParameterProxy();
        private readonly DoubleFkParameterProxy _selectedBearing = new DoubleFkParameterProxy();
        private readonly StringFkParameterProxy _powerLevel = new StringFkParameterProxy();

        /// <summary>
        /// Created only when at least one parameter is required, so it stays null for a
        /// configuration with only command keys.
        /// </summary>
        private ParameterProxySet _parameterSet;
        /// <summary>
        /// Set as a side effect of GetDelegate and read by InitializeParameters to decide which
        /// proxies to connect.
        /// </summary>
        private bool _rangeRequired;
        private bool _powerRequired;
        private bool _tiltRequired;
        private bool _bearingRequired;
        #endregion
        
        public bool LoadConfiguration(IHierarchicalParameterStg rootStg, IServiceProvider integrator)
        {
            // Works on a clone of the FunctionKeys sub-storage; if it is missing or not the
            // extended storage type, loading fails before any key handler is attached.
            var functionKeyStg = rootStg.Clone("FunctionKeys") as IHierarchicalParameterStg2;
            if (functionKeyStg == null) return false;
            _integrator = integrator;

            // Attached before the entries are read, so the handler is live even if no key ends up
            // bound.
            Application.Current.MainWindow.KeyDown += MainWindow_KeyDown;

            // ReSharper disable once ImplicitlyCapturedClosure
            foreach (var keyStg in functionKeyStg.GetSubStoragesByName("FunctionKey"))
            {
                var keyName = ((IHierarchicalParameterStg)keyStg).GetValue("KeyName", string.Empty);
                // Names that do not parse as a WPF Key value are skipped without logging.
                if (!Enum.TryParse(keyName, out Key key)) continue;
                if (!_keyActions.ContainsKey(key))
                {
                    // GetDelegate must run here, before InitializeParameters, because it sets the
                    // flags that decide which parameters get subscribed.
                    var action = new KeyAction{ActionCommand = GetDelegate(((IHierarchicalParameterStg)keyStg).GetValue("Function", string.Empty))};
                    
                    // An unknown Function text yields null, and the key is logged and left
                    // unbound.
                    if (action.ActionCommand != null)
                        _keyActions.Add(key, action);
                    else
                        MsgLog.LogDebugMessage("Undefined key: " + keyName);
                }
            }
            InitializeParameters();

            return true;
        }

        public void ReleaseServices()
        {
            // Detaches the key handler whether or not parameters were set up.
            Application.Current.MainWindow.KeyDown -= MainWindow_KeyDown;

            // Unsubscribe comes before Terminate, and clearing the field makes a second call skip
            // this block.
            if (_parameterSet?.Parameters != null)
            {
                _parameterSet.Unsubscribe();
                _parameterSet.Terminate();
                _parameterSet = null;
            }
            _integrator = null;
        }

        #region Key action delegates

        // ReSharper disable once InconsistentNaming
        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // A bound key runs its action with a null name and zero value, which every action
            // ignores, and is marked handled so routing stops; unbound keys are left unhandled.
            if (_keyActions.ContainsKey(e.Key))
            {
                _keyActions[e.Key].ActionCommand(null, 0.0);
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        // ReSharper disable once UnusedMethodReturnValue.Local
        private FunctionKeyDelegate GetDelegate(string definition)
        {
            // Maps Function text to an action; each parameter-stepping case also records that its
            // parameter must be subscribed, so its proxy is initialized before the action can run.
            switch (definition)
            {
                case "InitTrack":
                    return InitTrackAction;
                case "AddMarker":
                    return AddMarkerAction;
                case "SetPriority":
                    return SetPriorityAction;
                case "RangeDown":
                    _rangeRequired = true;
                    return RangeDownAction;
                case "RangeUp":
                    _rangeRequired = true;
                    return RangeUpAction;
                case "PowerDown":
                    _powerRequired = true;
                    return PowerDownAction;
                case "PowerUp":
                    _powerRequired = true;
                    return PowerUpAction;
                case "TiltDown":
                    _tiltRequired = true;
                    return TiltDownAction;
                case "TiltUp":
                    _tiltRequired = true;
                    return TiltUpAction;
                case "BearingDown":
                    _bearingRequired = true;
                    return BearingDownAction;
                case "BearingUp":
                    _bearingRequired = true;
                    return BearingUpAction;
            }
            return null;
        }
        #endregion

        #region Key action delegates
        private void InitializeParameters()
        {
            // With no parameter keys configured, no parameter server connection is made.
            if (!_rangeRequired && !_powerRequired && !_tiltRequired && !_bearingRequired)
                return;
            _parameterSet = new ParameterProxySet(_integrator.GetService(typeof(IParameterServerDN)));
                
            if (_rangeRequired)
            {
                // Each needed proxy is initialized with its parameter path and added to the set
                // before the single Subscribe call at the end.
                _parameterSet.Add(_selectedRange.Initialize(PingModeManager.PingModeManagerString + "/SelectedPing_" + EKText.RangeString));
                _selectedRange.ServiceProvider = _integrator;
            }
            if (_powerRequired)
            {
                _parameterSet.Add(_powerLevel.Initialize(PowerControl.PowerControlManagerString + "/" + PowerControl.LevelString));
                _powerLevel.ServiceProvider = _integrator;
            }
            if (_tiltRequired)
            {
                _parameterSet.Add(_selectedTilt.Initialize(PingModeManager.PingModeManagerString + "/SelectedPing_" + PingModeManager.TiltString + "Hcs"));
                _selectedTilt.ServiceProvider = _integrator;
            }
            if (_bearingRequired)
            {
                _parameterSet.Add(_selectedBearing.Initialize(PingModeManager.PingModeManagerString + "/SelectedPing_" + PingModeManager.BearingString + "Hcs"));
                _selectedBearing.ServiceProvider = _integrator;
            }
            _parameterSet.Subscribe("Local");
        }
        private void InitTrackAction(string name, double value)
        {
            // Sends the command only when the imported controller also implements
            // IExternalCommandReceiver; otherwise the key press has no effect.
            if (ExternCommandController is IExternalCommandReceiver receiver)
                receiver.NotifyNewCommand("TARGET TRACK", null);
        }
        private void AddMarkerAction(string name, double value)
        {
            if (ExternCommandController is IExternalCommandReceiver receiver)
                receiver.NotifyNewCommand("SYMBOL 1", null);
        }
        private void SetPriorityAction(string name, double value)
        {
            if (ExternCommandController is IExternalCommandReceiver receiver)
                receiver.NotifyNewCommand("SET PRIORITY", null);
        }

        private void RangeDownAction(string name, double value)
        {
            // Walks the value list from its end and takes the first entry whose leading
            // space-separated token parses, in invariant culture, to a number below the current
            // value. Example: list "50 m", "100 m", "200 m" with current 100 is checked as 200,
            // 100, 50, so 50 is set; if nothing is lower, the value stays.
            if (_selectedRange.ValueList == null) return;
            var currentValue = _selectedRange.GetValue();
            foreach (var stringValue in _selectedRange.ValueList.Reverse())
            {
                var splitValue = stringValue.Split(new[] { ' ' });
                if (!double.TryParse(splitValue[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var newValue) || !(newValue < currentValue))
                    continue;

                _selectedRange.SetValue(newValue);
                _selectedRange.AcceptChanges();
                break;
            }
        }

        private void RangeUpAction(string name, double value)
        {
            if (_selectedRange.ValueList == null) return;
            
            var currentValue = _selectedRange.GetValue();
            
            // Mirror of RangeDownAction: walks forward and sets the first parsed value above the
            // current one; with list 50, 100, 200 and current 100 it sets 200.
            foreach (var stringValue in _selectedRange.ValueList)
            {
                var splitValue = stringValue.Split(new[] { ' ' });
                if (!double.TryParse(splitValue[0], NumberStyles.Any, CultureInfo.InvariantCulture, out var newValue) || !(newValue > currentValue))
                    continue;

                _selectedRange.SetValue(newValue);
                _selectedRange.AcceptChanges();
                break;
            }
        }

        private void PowerDownAction(string name, double value)
        {
            // Refreshes the value list once if it has not been loaded; if it still cannot be had,
            // the press is only logged.
            if (_powerLevel.ValueList == null && !_powerLevel.UpdateValueList())
            {
                MsgLog.LogDebugMessage("Power level has no value list ");
                return;
            }
            var currentValue = _powerLevel.GetValue();
            // newValue trails one entry behind the loop, so a match sets the preceding entry.
            // Example: list A, B, C with current B sets A; current A sets A again, and a current
            // value not in the list changes nothing.
            var newValue = _powerLevel.ValueList[0];
            foreach (var stringValue in _powerLevel.ValueList)
            {
                if (stringValue == currentValue)
                {
                    _powerLevel.SetValue(newValue);
                    _powerLevel.AcceptChanges();
                    break;
                }
                newValue = stringValue;
            }
        }

        private void PowerUpAction(string name, double value)
        {
            if (_powerLevel.ValueList == null && !_powerLevel.UpdateValueList())
            {
                MsgLog.LogDebugMessage("Power level has no value list ");
                return;
            }

            var currentValue = _powerLevel.GetValue();
            // Same trailing walk run backwards from the last entry: with list A, B, C, current B
            // sets C and current C sets C again.
            var newValue = _powerLevel.ValueList[_powerLevel.ValueList.Length - 1];

            foreach (var stringValue in _powerLevel.ValueList.Reverse())
            {
                if (stringValue == currentValue)
                {
                    _powerLevel.SetValue(newValue);
                    _powerLevel.AcceptChanges();
                    break;
                }
                newValue = stringValue;
            }
        }

        private void TiltDownAction(string name, double value)
        {
            // Each press adds one to the tilt value here, while TiltUpAction subtracts one, and
            // the change is then accepted.
            _selectedTilt.SetValue(_selectedTilt.GetValue() + 1);
            _selectedTilt.AcceptChanges();
        }

        private void TiltUpAction(string name, double value)
        {
            _selectedTilt.SetValue(_selectedTilt.GetValue() - 1);
            _selectedTilt.AcceptChanges();
        }

        private void BearingDownAction(string name, double value)
        {
            // Bearing steps by one, subtracting for BearingDown and adding for BearingUp, then
            // accepts the change.
            _selectedBearing.SetValue(_selectedBearing.GetValue() - 1);
            _selectedBearing.AcceptChanges();
        }
        
        private void BearingUpAction(string name, double value)
        {
            _selectedBearing.SetValue(_selectedBearing.GetValue() + 1);
            _selectedBearing.AcceptChanges();
        }

        #endregion
    }
}

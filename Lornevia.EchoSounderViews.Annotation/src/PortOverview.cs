/*
 * Keeps a localized list of selectable ports and the currently chosen annotation port, both backed
 * by parameter proxies. When the available-ports value changes, its comma-separated raw names are
 * translated into display names and remembered in a display-to-raw dictionary. SelectedPort reads
 * the raw port and translates it for display, and on set maps the chosen display name back to the
 * raw value before storing it. Initialize should run before the first list update, since the
 * stored parameter server is used to locate the language manager.
 */
#region Using Directives

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
#endregion

namespace Lornevia.EchoSounderViews.Annotation {
    public class PortOverview : INotifyPropertyChanged {
        /// <summary>
        /// Holds the raw port value that SelectedPort reads and writes.
        /// </summary>
        private readonly StringParameterProxy _annotationPort = new GUIStringParameter();

        private readonly StringParameterProxy _availablePorts = new StringParameterProxy();

        /// <summary>
        /// Display names for the UI; each rebuild puts the localized none text first.
        /// </summary>
        private readonly ObservableCollection<string> _portList = new ObservableCollection<string>();

        public const string ProtocolString = "Protocol";
        public string AvailablePortsString = "AvailablePortsDisplayName";
        public string AnnotationSensorString = "Annotation";
        public string SensorPortNoString = "PortNo";
        /// <summary>
        /// Maps display names back to raw values; entries are only added or overwritten, never
        /// removed, so names from earlier lists stay mapped.
        /// </summary>
        private readonly Dictionary<string, string> _portDictionary = new Dictionary<string, string>();


        private string _portListString;
        private ILanguageManager _languageManager;
        private IParameterServerDN _parameterServer;

        public event ChangesEventHandler OnChanges;

        public void AvailablePortsValueChangeEvent(object sender, ValueChangeEventArgs args) {
            // A null value leaves the current list untouched.
            if (args.parameterValue == null) return;
            UpdatePortList(args.parameterValue.ToString());
        }

        public void AnnotationPortValueChangeEvent(object sender, ValueChangeEventArgs args) {
            // Only individual value sets refresh the displayed selection.
            if (args.changeType == ChangeType.IndividualParameterValueSet)
                Notify("SelectedPort");
        }

        public void Initialize(IParameterServerDN paramSrv) {
            _parameterServer = paramSrv;
        }

        private void UpdatePortList(string vl) {
            // An identical string skips the rebuild entirely.
            if (vl == _portListString)
                return;

            _portListString = vl;
            // Looked up lazily; if the lookup yields null it is retried on the next rebuild.
            if (_languageManager == null)
                _languageManager = ServiceLocator.LocateService<ILanguageManager>(_parameterServer);

            _portList.Clear();
            var noneText = ParameterText.General.NoneString;
            if (_languageManager != null)
                noneText = _languageManager.GetString(ParameterText.General.NoneString);
            // Maps the translated none text to the untranslated key so selecting it stores the raw
            // none string.
            _portDictionary[noneText] = ParameterText.General.NoneString;
            _portList.Add(noneText); // Add none
            // No trimming is done: "Serial 1, Lan 2" yields "Serial 1" and " Lan 2", and the
            // latter, not starting with "Lan", is translated as a whole key.
            var io = vl.Split(',');
            foreach (var s in io) {
                var displayName = TranslateIO(s);
                // When two raw values translate alike, only the first is listed and mapped.
                if (_portList.Contains(displayName)) continue;
                _portDictionary[displayName] = s;
                _portList.Add(displayName);
            }
        }

        internal string TranslateIO(string s) {
            var translated = s;
            if (_languageManager != null && s != null) {
                // "Serial 3" has its last space at index 6, which is above 4, so it becomes the
                // SerialPort text plus " 3"; "Lan 2" has its last space at index 3 and stays
                // unchanged.
                if (s.StartsWith("Serial") || s.StartsWith("Lan")) {
                    var ind = s.LastIndexOf(' ');
                    if (ind > 4) {
                        var portNumberSuffix = s.Substring(ind);
                        if (s.StartsWith("Serial")) {
                            translated = _languageManager.GetString("SerialPort") + portNumberSuffix;
                        }
                        else {
                            translated = _languageManager.GetString("LANPort") + portNumberSuffix;
                        }
                    }
                }
                else {
                    translated = _languageManager.GetString(s);
                }
            }
            // Without a language manager or with null input, the value is returned as given.
            return translated;
        }

        public StringParameterProxy AvailablePorts {
            get { return _availablePorts; }
        }

        public StringParameterProxy AnnotationPort {
            get { return _annotationPort; }
        }

        public ObservableCollection<string> PortList {
            get { return _portList; }
        }

        public string SelectedPort {
            get {
                var vl = _annotationPort.GetValue();
                return TranslateIO(vl);
            }
            set {
                var vl = value;
                // Known display names are converted to raw values; any other value is stored as
                // given.
                if (_portDictionary.Keys.Contains(value))
                    vl = _portDictionary[value];
                _annotationPort.SetValue(vl);
                Notify("SelectedPort");
                if (OnChanges != null)
                    OnChanges(true);
            }
        }

        #region OnPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string name) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}

/*
 * Shows the traffic of one selected port in two lists, one for sent (Tx) and one for received (Rx)
 * data. AcquireServices fills the display and raw port-name lists and then sets SelectedPort. The
 * SelectedPort setter ends the previous subscription and starts a new one. It uses ISensorControl2
 * with a cookie when that service exists; otherwise it registers this object as callback on the
 * port manager's comm object. Data arrives through SetParameter or the NewTxString/NewRxString
 * callbacks, is turned into text, and is queued on the parent form's dispatcher, which inserts it
 * at the top of the matching list. ReleaseServices ends the subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Interop.DebugComponent;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.SensorIoManagement.SensorMMI.PortManagementControl;
using Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    public class PortMonitorViewModel : 
        FormViewModel, 
        IParameterProvider, 
        IPortUpdateSubscriber
    {
        /// <summary>
        /// While an AutoUpdate flag is false, incoming data for that direction is dropped rather
        /// than buffered, so nothing appears when it is switched back on.
        /// </summary>
        private bool autoUpdateRx = true;
        private bool autoUpdateTx = true;
        /// <summary>
        /// The hex flags are read when data arrives, so changing one only affects data received
        /// afterwards; entries already in a list keep their format.
        /// </summary>
        private bool displayHexRx;
        private bool displayHexTx;
        private int lastOutput;
        private int lastInput;
        /// <summary>
        /// Holds the display name of the selected port, the same value as _translatedPortName.
        /// </summary>
        private string _portNumber;
        /// <summary>
        /// Raw port name as it came in the port list; it is the name passed to the monitoring
        /// services, while _translatedPortName is what SelectedPort returns.
        /// </summary>
        private string _selectedPort;
        private string _translatedPortName;
        /// <summary>
        /// Nonzero only while an ISensorControl2 monitoring session is open; callbacks carrying any
        /// other cookie are ignored.
        /// </summary>
        private int _portCookie;
        /// <summary>
        /// Comm object from the port manager when monitoring falls back to IHWPortManager; kept so
        /// its callback can be cleared on termination.
        /// </summary>
        private object _currentCommPort;
        /// <summary>
        /// Display names, index-aligned with rawPortAlternatives; SelectedPort maps between the two
        /// by position, so both lists must be filled together and in the same order.
        /// </summary>
        private ObservableCollection<String> portAlternatives = new ObservableCollection<String>();
        /// <summary>
        /// Raw port names; list index i here matches display name i in portAlternatives.
        /// </summary>
        private List<String> rawPortAlternatives = new List<String>();
        private ObservableCollection<String> listBoxTx = new ObservableCollection<String>();
        private ObservableCollection<String> listBoxRx = new ObservableCollection<String>();
        /// <summary>
        /// Form whose dispatcher receives list updates; while it is null, incoming data is dropped.
        /// </summary>
        internal FormBase2 Parent;

        private ILanguageManager _languageManager;


        public PortMonitorViewModel()
            : base()
        {
            HelpId = "port_monitor.html";
        }

        /// <summary>
        /// Splits the comma-separated list and appends each entry to both lists in step, e.g.
        /// "Serial Port 1,LAN Port 2" gives two raw names and their two translations. It must run
        /// after _languageManager is set for translation to happen.
        /// </summary>
        private void PopulatePortNames(string availablePorts)
        {
            string[] portArray = availablePorts.Split(',');
            foreach (string s in portArray)
            {
                portAlternatives.Add(TranslatePort(s));
                rawPortAlternatives.Add(s);
            }
        }

        /// <summary>
        /// Returns without doing anything when there is no service provider, so the old
        /// subscription stays open in that case.
        /// </summary>
        private void InitializeDataSubscription(string port, string oldPort)
        {
            if (ServiceProvider == null)
            {
                return;
            }

            // Ends the old subscription first, which also empties both lists, so data from the
            // previous port is never mixed with the new one.
            TerminateDataSubscription(oldPort);
            ISensorControl2 sc = ServiceProvider.GetService(typeof(ISensorControl2)) as ISensorControl2;
            if (sc != null)
            {
                _portCookie = sc.StartMonitoringPort(port, this);
            }
            else
            {
                // Fallback when ISensorControl2 is not available: the port's comm object is
                // fetched and, if it supports IDebugComponent3, this object becomes its callback
                // target. Any exception from the lookup is swallowed, leaving the port
                // unmonitored.
                IHWPortManager portManager = ServiceProvider.GetService(
                   typeof(IHWPortManager)) as IHWPortManager;
                if (portManager != null)
                {
                    try
                    {
                        object userInterface = null;
                        portManager.GetHWPortProperties(port, out _currentCommPort, out userInterface);
                        IDebugComponent3 comm = (_currentCommPort as IDebugComponent3);
                        if (comm != null)
                        {
                            comm.SetCallback(this);
                        }
                    }
                    catch (Exception) { }
                }
            }
        }

        /// <summary>
        /// Ends whichever subscription is open and clears both lists. Errors are swallowed, so a
        /// failing release still lets a new port be selected.
        /// </summary>
        private void TerminateDataSubscription(string port)
        {
            try
            {
                // A cookie above zero marks an open ISensorControl2 session; resetting it to 0
                // makes later callbacks with the old cookie be ignored.
                if (_portCookie > 0)
                {
                    ISensorControl2 sc = ServiceProvider.GetService(typeof(ISensorControl2)) as ISensorControl2;
                    if (sc != null)
                    {
                        sc.StopMonitoringPort(port, _portCookie);
                    }
                    _portCookie = 0;
                    
                }
                if (_currentCommPort != null)
                {
                    IDebugComponent3 comm = (_currentCommPort as IDebugComponent3);
                    if (comm != null)
                    {
                        comm.SetCallback(null);
                    }
                    _currentCommPort = null;
                }
                ListBoxTx.Clear();
                ListBoxRx.Clear();
            }
            catch (Exception) { }
        }

        internal void deleteTxButton_Click(object sender, RoutedEventArgs e)
        {
            ListBoxTx.Clear();
        }

        internal void deleteRxButton_Click(object sender, RoutedEventArgs e)
        {
            ListBoxRx.Clear();
        }
        #region IParameterProvider Members

        public object GetParameter(string bstrParameterName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Accepts data named "RX" or "TX" as a byte array or a string; any other name is ignored.
        /// Any other value type gives null text, which the list updates skip. A null vPar throws in
        /// GetType, and the catch swallows it.
        /// </summary>
        public void SetParameter(string bstrParameterName, object vPar)
        {
            try
            {
                if ("RX" == bstrParameterName)
                {
                    if (!autoUpdateRx)
                    {
                        return;
                    }
                    // The text is built on the calling thread; only the list insertion is queued
                    // on the dispatcher, so the bound collection is changed on the UI thread
                    // whatever thread calls this.
                    string text = GetStringFromData(vPar, displayHexRx);
                    if (Parent != null)
                    {
                        Parent.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Input,
                                new System.Windows.Threading.DispatcherOperationCallback(delegate
                            {
                                UpdateRxList(text);
                                return null;
                            }), null);
                    }
                }
                else if ("TX" == bstrParameterName)
                {
                    if (!autoUpdateTx)
                    {
                        return;
                    }
                    string text = GetStringFromData(vPar, displayHexTx);
                    if (Parent != null)
                    {
                        Parent.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Input,
                                new System.Windows.Threading.DispatcherOperationCallback(delegate
                            {
                                UpdateTxList(text);
                                return null;
                            }), null);
                    }
                }
            }
            catch (Exception) { }
        }
        #endregion
        #region IPortUpdateSubscriber Members

        /// <summary>
        /// Port list changes are ignored; the port alternatives are filled only from
        /// AcquireServices.
        /// </summary>
        public void LanPortsUpdated(LanPortInfoList info)
        {
        }

        public void ComPortsUpdated(ComPortInfoList info)
        {
        }

        #endregion
        #region IDebugComponentCallback3 Members

        /// <summary>
        /// Only data tagged with the current cookie is shown, so late callbacks for a port that has
        /// since been replaced are discarded.
        /// </summary>
        public void NewTxString(int cookie, byte[] txText)
        {
            if (cookie == _portCookie)
            {
                if (!autoUpdateTx)
                {
                    return;
                }
                string text = StringFromData(txText, displayHexTx);
                if (Parent != null)
                {
                    Parent.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Input,
                            new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        UpdateTxList(text);
                        return null;
                    }), null);
                }
            }
        }

        public void NewRxString(int cookie, byte[] rxText)
        {
            if (cookie == _portCookie)
            {
                if (!autoUpdateRx)
                {
                    return;
                }
                string text = StringFromData(rxText, displayHexRx);
                if (Parent != null)
                {
                    Parent.Dispatcher.BeginInvoke(
                            System.Windows.Threading.DispatcherPriority.Input,
                            new System.Windows.Threading.DispatcherOperationCallback(delegate
                    {
                        UpdateRxList(text);
                        return null;
                    }), null);
                }
            }
        }

        #endregion

        /// <summary>
        /// parameters[0] is the port to select and parameters[1] the comma-separated list of
        /// available ports. The language manager must be fetched before the list is filled, because
        /// the list needs it for translation. The list must be filled before SelectedPort is set,
        /// because the setter looks the name up in the list.
        /// </summary>
        protected override void AcquireServices(
                System.IServiceProvider serviceProvider, object[] parameters)
        {
            string portName = (string)parameters[0];

            _languageManager = ServiceProvider.GetService(
                typeof(ILanguageManager)) as ILanguageManager;

            PopulatePortNames((string)parameters[1]);

            SelectedPort = (string)parameters[0];

            base.AcquireServices(ServiceProvider, parameters);
        }

        protected override void ReleaseServices()
        {
            // Uses the raw name, the form the monitoring services were given.
            TerminateDataSubscription(_selectedPort);
        }

        /// <summary>
        /// Newest lines go to index 0, so the oldest sit at the end. Once the list reaches 1000
        /// entries it is cut back to 500 by removing from the end, e.g. 1000 entries drop to 500,
        /// then the new lines make 501 or more.
        /// </summary>
        private void UpdateTxList(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {

                if (listBoxTx.Count >= 1000)
                {
                    while (listBoxTx.Count > 500)
                    {
                        listBoxTx.RemoveAt(listBoxTx.Count -1);
                    }
                }

                if (!displayHexTx)
                {
                    // In text mode a chunk such as "OK\r\nREADY\n" becomes two entries. Empty
                    // pieces from consecutive or trailing line breaks are skipped. Because each
                    // line is inserted at index 0, the last line of a chunk ends up on top.
                    string[] stringArray = str.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    foreach (string s in stringArray)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            listBoxTx.Insert(0, s);
                            LastOutput = 0; //Reset the listbox to top position; 
                            
                        }
                    }                
                }
                else
                {
                    // In hex mode the whole chunk becomes one entry, since line breaks only exist
                    // as hex digits.
                    listBoxTx.Insert(0,str);
                }
            }
        }

        private void UpdateRxList(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {

                if (listBoxRx.Count >= 1000)
                {
                    while (listBoxRx.Count > 500)
                    {
                        listBoxRx.RemoveAt(listBoxRx.Count - 1);
                    }
                }

                if (!displayHexRx)
                {
                    string[] stringArray = str.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
                    foreach (string s in stringArray)
                    {
                        if (!string.IsNullOrEmpty(s))
                        {
                            listBoxRx.Insert(0, s);
                            LastInput = 0; //Reset the listbox to top position; 
                        }
                    }
                }
                else
                {
                    listBoxRx.Insert(0, str);
                }
            }
        }

        private string GetStringFromData(object vPar, bool hex)
        {
            if (vPar.GetType() == typeof(byte[]))
            {
                return StringFromData((byte[])vPar, hex);
            }
            else if (vPar.GetType() == typeof(string))
            {
                return (string)vPar;
            }
            return null;
        }

        /// <summary>
        /// In hex mode each byte becomes two uppercase hex digits with no separator, e.g. {0x0D,
        /// 0x41} gives "0D41". Otherwise each byte is cast straight to a char, e.g. 0x41 gives "A",
        /// with no text decoding.
        /// </summary>
        private static string StringFromData(byte[] data, bool hex)
        {
            string str ="";
            foreach (byte b in data)
            {
                if (hex)
                {
                    str += String.Format("{0:X2}", b);
                }
                else
                {
                    str += ((char)b).ToString();
                }
            }
            return str;
        }

        public bool DisplayHexTx
        {
            get { return displayHexTx; }
            set { displayHexTx = value; }
        }

        public bool AutoUpdateTx
        {
            get { return autoUpdateTx; }
            set 
            { 
                autoUpdateTx = value;
                Notify("AutoUpdateTx");
            }
        }

        public bool DisplayHexRx
        {
            get { return displayHexRx; }
            set { displayHexRx = value; }
        }

        public bool AutoUpdateRx
        {
            get { return autoUpdateRx; }
            set
            {
                autoUpdateRx = value;
                Notify("AutoUpdateRx");
            }
        }

        public ObservableCollection<string> ListBoxTx
        {
            get { return listBoxTx; }
        }


        public int LastOutput
        {
            get { return lastOutput; }
            set 
            {
                lastOutput = value;
                Notify("LastOutput");
            }
        }

        public ObservableCollection<string> ListBoxRx
        {
            get { return listBoxRx; }
        }

        public int LastInput
        {
            get { return lastInput; }
            set 
            {
                lastInput = value;
                Notify("LastInput");
            }
        }

        /// <summary>
        /// The getter returns the display name. The setter accepts either a raw or a display name
        /// and checks raw names first. A value found in neither list leaves both stored names as
        /// they were, but the subscription is still ended and restarted for the current port.
        /// </summary>
        public string SelectedPort
        {
            
            get { return _translatedPortName; }
            set
            {
                string origPort = _selectedPort;
                if (rawPortAlternatives.Contains(value))
                {
                    _selectedPort = value;
                    _translatedPortName = TranslatePort(_selectedPort);
                }
                else if (portAlternatives.Contains(value))
                {
                    // Display and raw lists are index-aligned, so the display name's position
                    // gives its raw name.
                    _selectedPort = rawPortAlternatives[portAlternatives.IndexOf(value)];
                    _translatedPortName = value;
                }

                PortNumber = _translatedPortName;
                
                ListBoxTx.Clear();
                InitializeDataSubscription(_selectedPort, origPort);

                Notify("SelectedPort");
            }
        }

        /// <summary>
        /// Only names of exactly three space-separated words with "Port" in the middle are
        /// translated, e.g. "Serial Port 3" becomes the "SerialPort" string plus " 3". Any other
        /// name, or any name while no language manager is set, is returned unchanged.
        /// </summary>
        private string TranslatePort(string untranslatedPort)
        {
            string translatedPort = untranslatedPort;
            if (_languageManager != null)
            {
                string[] components = untranslatedPort.Split(' ');
                if(components.Length == 3 && components[1] == "Port")
	            {
                    if (components[0].StartsWith("Seria"))
		            {
			             translatedPort = _languageManager.GetString("SerialPort") + " " + components[components.Length -1];
		            }
		            else if (components[0].StartsWith("LA"))
		            {
		                translatedPort = _languageManager.GetString("LANPort") + " " + components[components.Length -1];
		            }
	            }

            }
            
            return translatedPort;
        }

        public ObservableCollection<string> PortAlternatives
        {
            get { return portAlternatives; }
         
        }

        public string PortNumber
        {
            get
            {
                return _portNumber;
            }
            set
            {
                _portNumber = value;
                Notify("PortNumber");
            }
        }




    }
}

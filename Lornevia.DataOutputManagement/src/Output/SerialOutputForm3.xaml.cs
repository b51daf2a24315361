/*
 * Hosts the form for configuring serial and LAN depth outputs, and the view model and per-output
 * rows it binds to. The form creates SerialOutputForm3ViewModel, wires the add and remove buttons
 * to it, and forwards each row's setup button to that row's PortOutputInfo. The view model
 * subscribes to parameters for the output ID list, the transceiver channels and the supported
 * telegrams, and rebuilds its lists when they change. The semicolon-separated lineOutputs value is
 * the source of truth for which rows exist: add and remove only edit that string, and
 * RefreshLineOutputs rebuilds CurrentOutputs from it on the UI dispatcher. Each PortOutputInfo
 * owns its own parameter set for port, channel, telegram and talker ID, and reads the shared lists
 * through its parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.CommHelpers;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.DataOutputManagement.SounderOutputMgr.Properties;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.LanguageManagement.LanguageTexts;
using System.Reflection;
using System.Windows.Data;
using Lornevia.DataOutputManagement.Output;
using Lornevia.SensorIoManagement.SensorMMI;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace Lornevia.DataOutputManagement.Output
{
    public partial class SerialOutputForm3 : FormBase2
    {
        /// <summary>
        /// Holds the most recent on-screen keyboard process started by OSK_Click, so OnClosed can
        /// close it with the form.
        /// </summary>
        private Process oskProcess;
        
        public SerialOutputForm3() 
        {
            InitializeComponent();
            // The view model is created before the bottom line and the button handlers that use it
            // are wired.
            ViewModel = new SerialOutputForm3ViewModel();
            formBottomLine.Content = ViewModel;
            (ViewModel as SerialOutputForm3ViewModel).Parent = this;
            add.Click += (ViewModel as SerialOutputForm3ViewModel).add_Click;
            remove.Click += (ViewModel as SerialOutputForm3ViewModel).remove_Click;
        }

        private void Setup_Click(object sender, RoutedEventArgs e)
        {
            // Only buttons whose CommandParameter is a PortOutputInfo row are handled; the row
            // itself decides which setup dialog to open.
            if ((sender as Button).CommandParameter is PortOutputInfo)
            {
                (((Button)sender).CommandParameter as PortOutputInfo).Setup_Click(sender, e);
            }
        }
        private void OSK_Click(object sender, RoutedEventArgs e)
        {
           // Each click starts a new keyboard process and replaces the stored reference, so only
           // the last one started is tracked.
           oskProcess = ProcessUtilities.RunApplication(Environment.SystemDirectory + "\\osk.exe", "", ProcessWindowStyle.Normal, false);

        }

       
        protected override void OnClosed(EventArgs e)
        {
            // CloseMainWindow asks the keyboard to close rather than killing it; a process that
            // has already exited is skipped.
            if(oskProcess != null && !oskProcess.HasExited)
                oskProcess.CloseMainWindow();

 	         base.OnClosed(e);
        }
    }
   
    /// <summary>
    /// Holds the list of depth outputs and the shared choice lists (ports, channels, telegrams)
    /// that each PortOutputInfo row binds to.
    /// </summary>
    public class SerialOutputForm3ViewModel : FormViewModel, IIOForm
    {
        private PortOutputInfo selectedLvItem;
        private ILanguageManager languageManager;
        
        /// <summary>
        /// The three lists are returned by reference from their properties, so rows bound to them
        /// see in-place changes once the matching Notify is raised.
        /// </summary>
        private List<string> _availablePortList = new List<string>();
        private List<string> telegramList = new List<string>();
        private List<string> availableChannels = new List<string>();
        public SerialOutputForm3ViewModel()
        {
            // With NumberChanged false, rows created from the first poll load their stored values
            // instead of defaults.
            NumberChanged = false;
            HelpId = "SerialOutputForm3";
            FormWidth = 700;
        }
        
        /// <summary>
        /// Rebuilt by RefreshLineOutputs, which either replaces this collection with a new one or
        /// clears it in place.
        /// </summary>
        ObservableCollection<PortOutputInfo> currentOutputs = new ObservableCollection<PortOutputInfo>();
        PortListManager _portListManager;
        ParameterProxy channels = new ParameterProxy();
        StringParameterProxy lineOutputs = new StringParameterProxy();
        StringParameterProxy supportedTelegrams = new StringParameterProxy();

        /// <summary>
        /// Commits the form-level parameters first, then each row's own parameter set, because
        /// every row keeps its parameters in a separate ParameterProxySet.
        /// </summary>
        protected override bool AcceptChanges()
        {
            base.AcceptChanges();
            foreach (PortOutputInfo port in CurrentOutputs)
            {
                port.AcceptChanges();
            }
           return false;            
         }

        /// <summary>
        /// Rows are released before the base so their subscriptions end while the form's services
        /// still exist.
        /// </summary>
        protected override void ReleaseServices()
        {
            foreach (PortOutputInfo port in CurrentOutputs)
            {
                port.ReleaseServices();
            }
            base.ReleaseServices();
        }

        protected override void InitializeParameters()
        {
            try
            {
                
                // The port list manager provides AvailablePorts and the Translate/Untranslate
                // helpers the rows use for display.
                _portListManager = new PortListManager(ServiceProvider);
                _portListManager.PortListChanged += new EventHandler(PortListManager_PortListChanged);
                
                // The parameter paths are built from the sounder output manager and depth output
                // names; the output ID list and the telegram list live under the same branch.
                ParameterSet.Add(supportedTelegrams.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" +"SupportedTelegrams"));
                ParameterSet.Add(channels.Initialize(EKText.TransceiverMgrString + "/" + EKText.ChannelsString));
                ParameterSet.Add(lineOutputs.Initialize(EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString  + "/LineOutputs"));
                // Handlers are attached before PollValues so the first polled values fill the
                // lists and build the rows.
                channels.ValueChangeEvent += channels_ValueChangeEvent;
                lineOutputs.ValueChangeEvent += lineOutputs_ValueChangeEvent;
                supportedTelegrams.ValueChangeEvent += supportedTelegrams_ValueChangeEvent;

                // Any exception during setup is only logged, which leaves the form with whatever
                // lists were filled before the failure.
                ParameterSet.PollValues(ServerApplicationPrefix);
                base.InitializeParameters();
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("SerialOutputForm: Exception in InitializeParameters. " + e.Message);
            }
        }

        void PortListManager_PortListChanged(object sender, EventArgs e)
        {
            // The list is replaced as a whole and then announced, so bindings pick up the new
            // instance.
            _availablePortList =_portListManager.GetAvailablePorts();
            Notify("AvailablePorts");
        }
        internal string TranslateIO(string s) 
        {
            return _portListManager.TranslateIO(s);
        }
        internal string UntranslateIO(string translatedVal)
        {
            return _portListManager.UntranslateIO(translatedVal);
        }
        internal string TranslateDisplayIO(string orgName)
        {
            return _portListManager.TranslateDisplayIO(orgName);
        }


        /// <summary>
        /// Rebuilds AvailableChannels as the "none" entry followed by every channel name from the
        /// parameter value.
        /// </summary>
        private void channels_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            try
            {
                // Changes made by the current user are ignored; only server-side values rebuild
                // the list.
                if (args.changeType == ChangeType.CurrentUser)
                {
                    return;
                }
                string[] tempAvailableChannels = null;
                
                if (args.parameterValue != null)
                {
                    tempAvailableChannels = (string[])args.parameterValue;
                }
                availableChannels.Clear();
                string noneString = ParameterText.General.NoneString;
                // languageManager is assigned in supportedTelegrams_ValueChangeEvent, so until
                // that handler has run the untranslated none text is used here.
                if (null != languageManager)
                {
                    noneString = languageManager.GetString(ParameterText.General.NoneString);
                }
                availableChannels.Add(noneString);
                foreach (string channel in tempAvailableChannels)
                {
                    availableChannels.Add(channel);
                }
                Notify("AvailableChannels");
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Exception in channels_ValueChangeEvent. " + e.Message);
            }
        }

        /// <summary>
        /// Splits the output ID list and rebuilds the rows on the UI thread, because parameter
        /// events may arrive on another thread.
        /// </summary>
        private void lineOutputs_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
            {
                return;
            }
            // Empty entries are dropped, so "L00;;L01;" yields the two IDs L00 and L01.
            string[] availableLineOutputs = args.parameterValue.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            // Input priority queues the rebuild behind pending input on the form's Dispatcher; the
            // captured array is used when the callback runs.
            Parent.Dispatcher.BeginInvoke(DispatcherPriority.Input, new DispatcherOperationCallback(delegate
            {
                RefreshLineOutputs(availableLineOutputs);
                return null;
            }), null);
        }

        /// <summary>
        /// Returns an empty string for any port.
        /// </summary>
        public string AddIO(string port)
        {
            return "";
        }

        /// <summary>
        /// Builds a semicolon-terminated list of "Depth" plus the row index for each row whose port
        /// matches IO, for example rows 0 and 2 on the same port give "Depth0;Depth2;".
        /// </summary>
        public string GetPort(string IO)
        {
            string port = "";
            int i = 0;
            foreach (PortOutputInfo portoutput in CurrentOutputs)
            {
                // SelectedPort returns the display-translated name, so IO is compared against that
                // form, not the raw stored value.
                if (IO == portoutput.SelectedPort)
                {
                    port += "Depth"+i.ToString()+";";
                }
                i++;
            }
            return port;
        }

        /// <summary>
        /// Rebuilds CurrentOutputs in the order of the ID list, reusing each existing row whose
        /// OutputId matches and creating rows for new IDs.
        /// </summary>
        private void RefreshLineOutputs(string[] availableLineOutputs)
        {
            if ((null != availableLineOutputs) && (availableLineOutputs.Length > 0))
            {
                //Create list of new outputs
                ObservableCollection<PortOutputInfo> newOutputcollection = new ObservableCollection<PortOutputInfo>();
				
				// Each reused row is removed from the old collection, so what remains there
				// afterwards are rows whose IDs are gone; a repeated ID reuses the old row once
				// and gets a new row the second time.
				foreach (string newID in availableLineOutputs)
				{
					//Check if it already present some where
					PortOutputInfo info = null;
					if (null != currentOutputs)
					{
                        foreach (PortOutputInfo port in currentOutputs)
						{
							if (port.OutputId == newID)
							{
								info = port;
								break;
							}
						}
						if (info != null)
						{
                            currentOutputs.Remove(info);
						}
					}
					if (info == null)
					{
                        // A new row polls its stored values or takes defaults depending on
                        // NumberChanged at this moment.
                        info = new PortOutputInfo(this, ServiceProvider, ParameterServer, newID, ServerApplicationPrefix);
					}
					newOutputcollection.Add(info);
				}

                if (null != currentOutputs)
                {
                    //The rest old outputs should not used anymore
                    foreach (PortOutputInfo port in currentOutputs)
                    {
                        // Leftover rows release their parameter subscriptions before being
                        // dropped.
                        port.ReleaseServices();
                    }
                    currentOutputs.Clear();
                }
                
                // The collection is replaced rather than edited, so CurrentOutputs must be
                // announced for the list view to rebind.
                currentOutputs = newOutputcollection;
                Notify("CurrentOutputs");
            }
            else
            {
                // A null or empty ID list releases and clears every row; the clear is seen through
                // the collection's own change events, so no Notify is raised.
                if (null != currentOutputs)
                {
                    foreach (PortOutputInfo port in currentOutputs)
                    {
                        port.ReleaseServices();
                    }
                    currentOutputs.Clear();
                }
            }
         }
        /// <summary>
        /// Rebuilds SupportedTelegrams as the "none" entry followed by each name in the
        /// semicolon-separated parameter value, and locates the language manager on first use.
        /// </summary>
        private void supportedTelegrams_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            try
            {
                if (args.changeType == ChangeType.CurrentUser)
                {
                    return;
                }
                string[] telegramNames = null;
                if (args.parameterValue != null)
                {
                    // Unlike the output IDs, empty entries are kept here, so "A;;B" yields three
                    // names including an empty one.
                    telegramNames = args.parameterValue.ToString().Split(';');
                }

                // Only the assignment on the next line belongs to this if; the braced block after
                // it runs on every non-user change.
                if (null == languageManager)
                    languageManager = ServiceLocator.LocateService<ILanguageManager>(ParameterServer);
                {

                    telegramList.Clear();

                    string noneString = ParameterText.General.NoneString;
                    if (null != languageManager)
                    {
                        noneString = languageManager.GetString(ParameterText.General.NoneString);
                    }
                   
                    
                    telegramList.Add(noneString);
                    foreach (string telegram in telegramNames)
                    {
                        telegramList.Add(telegram);
                    }

                    Notify("SupportedTelegrams");
                }
                return;
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage("Exception in supportedTelegrams_ValueChangeEvent. " + e.Message);
            }
        }

        /// <summary>
        /// The same list instance is shared by every row through PortOutputInfo.AvailablePorts.
        /// </summary>
        public List<string> AvailablePorts
        {
            get
            {
                return _availablePortList;
            }
        }
        public List<string> SupportedTelegrams
        {
            get
            {
                return telegramList;
            }
        }
        public List<string> AvailableChannels
        {
            get
            {
                return availableChannels;
            }
        }
        /// <summary>
        /// Appends a new ID to the stored output list and enables Apply; the rows themselves change
        /// only when lineOutputs_ValueChangeEvent runs.
        /// </summary>
        internal void add_Click(object sender, RoutedEventArgs e)
        {
            // Set before the list changes so the row built for the new ID gets default values
            // instead of polling.
            NumberChanged = true;
            string newID = newId();
            string oldvalues = lineOutputs.GetValue();
            string newvalues = oldvalues + ";" + newID;
            // Trimming the leading separator covers an empty list: "" becomes ";L00" and then
            // "L00", while "L00" becomes "L00;L01".
            newvalues = newvalues.TrimStart(new char[] { ';' });
            lineOutputs.SetValue(newvalues);
            ApplyIsEnabled = true;
        }

        /// <summary>
        /// Returns the first "L" plus a two-digit index not used as an OutputId in CurrentOutputs;
        /// with rows L00 and L02 it returns L01.
        /// </summary>
        private string newId()
        {
            bool flag = true;
            int i = 0;

            while (flag)
            {
                // The D02 format pads to at least two digits: 0 gives "00", 7 gives "07", and 123
                // stays "123".
                string def = "L" + i.ToString("D02");
                flag = false;
                foreach (PortOutputInfo item in CurrentOutputs)
                {
                    if (def == item.OutputId)
                        flag = true;
                }
                if (!flag) return def;
                i++;
            }
            return "newId";
        }
        /// <summary>
        /// Removes the selected row's ID from the stored list and enables Apply, leaving the
        /// rebuild to lineOutputs_ValueChangeEvent.
        /// </summary>
        internal void remove_Click(object sender, RoutedEventArgs e)
        {

            // NumberChanged is set even when no row is selected and the method returns without
            // changing anything.
            NumberChanged = true;
            if (SelectedLvItem == null)
                return;
            string selId = SelectedLvItem.OutputId;
            string newIds = "";
            // Every entry equal to the selected ID is dropped: "L00;L01;L02" without L01 becomes
            // "L00;L02;" and then "L00;L02" after the trailing trim.
            string[] allIds = lineOutputs.GetValue().Split(new char[] { ';' });
            foreach (string item in allIds)
            {
                if (item != selId)
                    newIds += item + ";";

            }
            newIds = newIds.TrimEnd(new char[] { ';' });

            lineOutputs.SetValue(newIds);
            ApplyIsEnabled = true;
         }

         public ObservableCollection<PortOutputInfo> CurrentOutputs 
         {
             get
             {
                 return currentOutputs;
             }
         }

         /// <summary>
         /// Written by the list view's selection binding and read by remove_Click.
         /// </summary>
         public PortOutputInfo SelectedLvItem
         {
             get
             {
                 return selectedLvItem;
             }
             set
             {
                 selectedLvItem = value;
             }
         }

         public FormBase2 Parent
         {
             get;
             set;
         }

         /// <summary>
         /// While true, newly created rows take defaults instead of reading stored values.
         /// </summary>
         public bool NumberChanged
         {
             get;
             set;
         }
    }

    /// <summary>
    /// Represents one depth output row: its port, channel, telegram and talker ID parameters,
    /// translated for display and written back untranslated.
    /// </summary>
    public class PortOutputInfo : INotifyPropertyChanged
    {
        string outputId;
        IServiceProvider serviceProvider = null;
        private readonly SerialOutputForm3ViewModel _parent = null;
        StringParameterProxy selectedPort = new StringParameterProxy();
        StringParameterProxy selectedChannel = new StringParameterProxy();
        StringParameterProxy selectedTelegram = new StringParameterProxy();
        StringParameterProxy talkerId = new StringParameterProxy();
        /// <summary>
        /// This row's own parameter set on the server, committed and released separately from the
        /// form's ParameterSet.
        /// </summary>
        ParameterProxySet paramSet;
        internal PortOutputInfo(SerialOutputForm3ViewModel parent, IServiceProvider serv, object srv, string id, string dataSource)
        {
            paramSet = new ParameterProxySet(srv);
            serviceProvider = serv;
            outputId = id;
            _parent = parent;
            // Every parameter of this output sits under the depth output branch in a node named by
            // its ID, for example ".../L01/Port".
            string output = EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + outputId + "/";
            paramSet.Add(selectedPort.Initialize(output +"Port"));
            paramSet.Add(selectedChannel.Initialize(output + EKText.ChannelIDString));
            paramSet.Add(selectedTelegram.Initialize(output + EKText.DepthTelegramFormatString));
            paramSet.Add(talkerId.Initialize(output + "TalkerID"));
            
            //Add value change event
            selectedPort.ValueChangeEvent += new ValueChangeEventHandler(selectedPort_ValueChangeEvent);
            selectedChannel.ValueChangeEvent += new ValueChangeEventHandler(selectedChannel_ValueChangeEvent);
            selectedTelegram.ValueChangeEvent +=new ValueChangeEventHandler(selectedTelegram_ValueChangeEvent);
            talkerId.ValueChangeEvent += new ValueChangeEventHandler(talkerId_ValueChangeEvent);
            
            // A row for an existing output reads its stored values; a row created after add or
            // remove starts from defaults instead.
            if (!_parent.NumberChanged)
            {
                paramSet.PollValues(dataSource);
            }
            else
            {
                // Defaults are the none text for port, telegram and channel and "SD" for the
                // talker ID; each proxy is then given the data source it would otherwise get from
                // PollValues.
                selectedPort.SetValue(Lornevia.LanguageManagement.LanguageTexts.Properties.Resources.None);
                selectedPort.DataSource = dataSource;
                selectedTelegram.SetValue(ParameterText.General.NoneString);
                selectedTelegram.DataSource = dataSource;
                talkerId.SetValue("SD");
                talkerId.DataSource = dataSource;

                selectedChannel.SetValue(ParameterText.General.NoneString);
                selectedChannel.DataSource = dataSource;
            }

        }

        void selectedPort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // A user edit enables the Apply button on the form.
            if (args.changeType == ChangeType.CurrentUser && _parent != null)
            {
                _parent.ApplyIsEnabled = true;

            }
            // SelectedPort is re-announced only for Number changes; user edits are already
            // announced by the setter.
            if (args.changeType == ChangeType.Number)
            {
                Notify("SelectedPort");

            }

        }

        void selectedChannel_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.CurrentUser && _parent != null)
            {
                _parent.ApplyIsEnabled = true;

            }
            Notify("SelectedChannel");
        }

        void selectedTelegram_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.CurrentUser && _parent != null)
            {
                _parent.ApplyIsEnabled = true;
            }
            // NmeaTelegram is derived from the telegram, so it is announced together with it.
            Notify("SelectedTelegram");
            Notify("NmeaTelegram");
        }

        void talkerId_ValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.CurrentUser && _parent != null)
            {
                _parent.ApplyIsEnabled = true;
            }
            Notify("TalkerId");
        }

        public string OutputId
        {
            get
            {
                return outputId;
            }
        }

        /// <summary>
        /// Returns the row itself, so bindings can pass the whole row, for example as a button's
        /// CommandParameter.
        /// </summary>
        public object Output
        {
            get { return this; }
        }

        /// <summary>
        /// Displays the stored port through TranslateDisplayIO, and stores the untranslated form of
        /// whatever is set.
        /// </summary>
        public string SelectedPort 
        {
            get
            {
                string ret = selectedPort.GetValue();
                if(null != _parent)
                {
                    ret = _parent.TranslateDisplayIO(ret);
                }
                return ret;
            }
            set
            {
                // A null value, as a binding can send while the list is rebuilt, is ignored so the
                // stored port is not cleared.
                if (value == null)
                {
                    return;
                }
                string newValue = value;
                if (null != _parent)
                {
                    newValue = _parent.UntranslateIO(newValue);
                }
                selectedPort.SetValue(newValue);
                Notify("SelectedPort");

            }
        }
        public List<string> AvailablePorts
        {
            get
            {
                return _parent.AvailablePorts;
            }
        }

        /// <summary>
        /// Channel and telegram use TranslateIO for display and UntranslateIO on the way back,
        /// unlike the port, which uses TranslateDisplayIO.
        /// </summary>
        public string SelectedChannel 
        {
            get
            {
                string ret = selectedChannel.GetValue();
                if (null != _parent)
                {
                    ret = _parent.TranslateIO(ret);
                }
                return ret;
            }
            set
            {
                string newValue = value;
                if (null != _parent)
                {
                    newValue = _parent.UntranslateIO(newValue);
                }
                selectedChannel.SetValue(newValue);
            }
        }
        public List<string> AvailableChannels 
        {
            get
            {
                return _parent.AvailableChannels;
            }
        }
        public string SelectedTelegram
        {
            get
            {
                string ret = selectedTelegram.GetValue();
                if (null != _parent)
                {
                    ret = _parent.TranslateIO(ret);
                }
                return ret;
            }
            set
            {
                string newValue = value;
                if (null != _parent)
                {
                    newValue = _parent.UntranslateIO(newValue);
                }
                selectedTelegram.SetValue(newValue);
                // NmeaTelegram depends on the telegram, so it is announced on every set.
                Notify("NmeaTelegram"); 
            }
        }

        public List<string> SupportedTelegrams
        {
            get
            {
               return _parent.SupportedTelegrams;
            }
        }

        public string TalkerId
        {
            get
            {
                return talkerId.GetValue();
            }
            set
            {
                talkerId.SetValue(value);
            }
        }

        /// <summary>
        /// True only when the translated telegram name is exactly three characters long; null or
        /// any other length gives false.
        /// </summary>
        public bool NmeaTelegram
        {
            get
            {
                if (null!= SelectedTelegram && SelectedTelegram.Length == 3)
                    return true;
                return false;
            }
        }
        public bool NewLine { get; set; }

        /// <summary>
        /// Opens the matching setup dialog from SensorMMI.dll for the stored (untranslated) port
        /// name: a serial setup form if it contains "Seri", otherwise a LAN setup form if it
        /// contains "Lan".
        /// </summary>
        internal void Setup_Click(object sender, RoutedEventArgs e)
        {

            try
            {
                // The match is case-sensitive, and "Seri" is tested first, so a name containing
                // both takes the serial branch; any other name opens nothing.
                if (selectedPort.GetValue().Contains("Seri"))
                {

                    Assembly assemblyNetC_interface;
                    IForm2 mySetup;
                    assemblyNetC_interface = Assembly.LoadFrom(ApplicationProperties.ApplicationBinPath + "\\SensorMMI.dll");
                    // The form is created by type name through reflection; if the type is absent
                    // or is not an IForm2, nothing is shown.
                    mySetup = assemblyNetC_interface.CreateInstance("Lornevia.SensorIoManagement.SensorMMI.SerialPortSetupForm") as IForm2;
                    if (mySetup != null)
                    {
                        object[] param = new object[2];
                        // The serial dialog gets the stored port name and then its display name.
                        param[0] = selectedPort.GetValue();
                        param[1] = SelectedPort;
                        mySetup.Initialize(serviceProvider, null, param);

                        mySetup.Show(_parent.Parent, false);
                    }
                }
                else if (selectedPort.GetValue().Contains("Lan"))
                {

                    Assembly assemblyNetC_interface;
                    IForm2 mySetup;
                    assemblyNetC_interface = Assembly.LoadFrom(ApplicationProperties.ApplicationBinPath + "\\SensorMMI.dll");
                    mySetup = assemblyNetC_interface.CreateInstance("Lornevia.SensorIoManagement.SensorMMI.LanPortSetup") as IForm2;
                    if (mySetup != null)
                    {
                        // The LAN dialog gets the stored port name, two flags, this output's
                        // parameter path prefix and the display name, in that order.
                        object[] param = new object[5];
                        param[0] = selectedPort.GetValue();
                        param[1] = false;
                        param[2] = true;
                        param[3] = EKText.SounderOutputManagerString + "/" + EKText.DepthOutputString + "/" + OutputId + "/";
                        param[4] = SelectedPort;
                        mySetup.Initialize(serviceProvider, null, param);
                        // The form owning the view model is the owner of the dialog.
                        mySetup.Show(_parent.Parent, false);
                    }
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("SerialOutputForm: Exception in Setup. " + ex.Message);
            }
        }
        /// <summary>
        /// Commits this row's parameters; after ReleaseServices it does nothing, because paramSet
        /// is then null.
        /// </summary>
        internal void AcceptChanges()
        {
            if (paramSet != null)
            {
                paramSet.AcceptChanges();
            }
        }

        internal void ReleaseServices()
        {
            if (paramSet != null && paramSet.Parameters != null)
            {
                // Unsubscribes before terminating and then drops the set, so a second release does
                // nothing.
                paramSet.Unsubscribe();
                paramSet.Terminate();
                paramSet = null;
            }
        }
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given property name when any handler is attached.
        /// </summary>
        protected void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion
    }


    #region Converters

    /// <summary>
    /// Yields false when the bound value equals the parameter or its resource text, and true
    /// otherwise.
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class PortConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing value or parameter counts as a match and returns false.
            if (value == null || parameter == null)
            {
                return false;
            }
            string source = value.ToString();
            string dest = parameter.ToString();

            if (source == dest)
            {              
                return false;
            }
            // The parameter is also used as a resource key in the SounderOutputMgr resources; if
            // no such key exists the lookup gives null, which a non-null value never equals.
            if (source == Resources.ResourceManager.GetString(dest)) //Resource found in SounderOutputMgr
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// The converter is one-way; any attempt to convert back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("Cant convert back");
        }
    }
    #endregion
}

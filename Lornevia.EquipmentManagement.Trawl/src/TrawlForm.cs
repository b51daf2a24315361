/*
 * A modal Windows Forms dialog, visible to COM, where the user picks a trawl or purse sensor
 * system and the port it reads from, and switches trawl opening and distance between manual and
 * automatic values. Initialize finds the host services and binds parameter proxies to the
 * parameter server. Server changes arrive as events, are moved onto the UI thread and are copied
 * into the controls; user edits write back into the proxies. Apply and OK commit the proxies,
 * first asking the user when the chosen port is in use by other sensors under another protocol.
 * Activate restores the window position, shows the dialog and tears down the proxy sets once it
 * closes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;


namespace Lornevia.EquipmentManagement.Trawl
{
    /// <summary>
    /// Summary description for TrawlForm.
    /// </summary>
    [Guid("0D2274B5-3103-4e28-A934-81F3DB17A329"), ProgId("Lornevia.Installation.TrawlForm"), ComVisible(true)]
	public class TrawlForm : System.Windows.Forms.Form, IDataSourceObserver, IFormControl, IPersistState
	{
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.GroupBox groupBoxTrawl;
		private System.Windows.Forms.Label labelTrawlSystem;
		private System.Windows.Forms.Button buttonTrawlSetup;
		private System.Windows.Forms.ComboBox comboBoxTrawlPort;
		private System.Windows.Forms.Label labelTrawlPort;
		private System.Windows.Forms.ComboBox comboBoxTrawlSystem;
		private System.Windows.Forms.GroupBox groupBoxManualParameters;
		private System.Windows.Forms.CheckBox checkBoxOpening;
		private System.Windows.Forms.CheckBox checkBoxDistanceToTrawl;
		private System.Windows.Forms.NumericUpDown numericUpDownOpening;
		private System.Windows.Forms.NumericUpDown numericUpDownDistanceToTrawl;

		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Stays null when the host offers no help service; buttonHelp_Click checks for that before
        /// use.
        /// </summary>
        private IHelpMgr helpManager = null;
        private IComponentIntegrator integrator = null;
        private IParameterServer ParameterServer = null;
        private IStructuredParameterStorage2 stateStorage;

        /// <summary>
        /// Data source name given to the polled proxies and used for Subscribe and PollValues.
        /// NotifyActiveSourceChanged replaces it, but AddDataSource runs only in
        /// InitializeParameters, so a later change reaches only later PollValues calls and the port
        /// setup forms.
        /// </summary>
        private string serverApplicationPrefix = "Local";

        /// <summary>
        /// These names double as combo box item text and as the sensor segment in paths built from
        /// SensorPath.
        /// </summary>
        private const string TrawlITISensor = "ITI";
        private const string TrawlIfremerSensor = "Ifremer";
        private const string TrawlPI30Sensor = "PI30";

        /// <summary>
        /// Sensor segment used to build the PortNo and PreferedTalkerID paths. It is updated by the
        /// system combo box, by server changes to trawlSystem and by server changes to the selected
        /// equipment.
        /// </summary>
        private string TrawlSensorString = TrawlITISensor;
        /// <summary>
        /// Holds the last trawl sensor reported by the server, so a switch back to Trawl1 can
        /// restore it. PI30 is tracked only through TrawlSensorString.
        /// </summary>
        private enum TrawlSensorType { ITI, Ifremer };
        private TrawlSensorType trawlSensorType = TrawlSensorType.ITI;

        /// <summary>
        /// Both prefixes end with a slash, so a sensor or port name and a leaf such as PortNo can
        /// be appended directly.
        /// </summary>
        private readonly string SensorPath = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/";
        private readonly string PortProviderString = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/";

        private const string SensorPortNoString     = "PortNo";
        private const string ProtocolString         = "Protocol";
        private const string AvailablePortsString   = "AvailablePorts";

        /// <summary>
        /// trawlSystem, selectedEquipment, availablePorts, the two Auto flags, operationMode and
        /// availableSensors go into paramSet. trawlOpening, distanceToTrawl, trawlPort, talkerID
        /// and trawlProtocol are polled instead, on paths chosen at run time.
        /// </summary>
        private StringParameterProxy trawlSystem = new StringParameterProxy();
        private StringParameterProxy trawlProtocol = new StringParameterProxy();
        private StringParameterProxy trawlPort = new GUIStringParameter();
        private StringParameterProxy talkerID = new StringParameterProxy();
        private ParameterProxySet paramSet;
        /// <summary>
        /// Rebuilt each time the available port list or sensor list arrives, with one proxy per
        /// port or per sensor; both stay null until then.
        /// </summary>
        private ParameterProxySet paramSetPortProtocols;
        private ParameterProxySet paramSetSensorPorts;
        private StringParameterProxy selectedEquipment = new StringParameterProxy();
        private IntParameterProxy trawlOpeningAuto = new IntParameterProxy();
        private IntParameterProxy distanceToTrawlAuto = new IntParameterProxy();
        private DoubleParameterProxy trawlOpening = new DoubleParameterProxy();
        private DoubleParameterProxy distanceToTrawl = new DoubleParameterProxy();
        private StringParameterProxy availablePorts = new StringParameterProxy();
        private IntParameterProxy operationMode = new IntParameterProxy();
        private StringParameterProxy availableSensors = new StringParameterProxy();

        /// <summary>
        /// Protocol proxy tagged with the port name, so isPortChangeOK can find the entry for a
        /// given port. Every name in the available port list gets one, not just serial ports.
        /// </summary>
        private class SerialPortProtocolParameter : StringParameterProxy
        {
            public string serialPort;
        }

        /// <summary>
        /// Proxy for one sensor's PortNo value, tagged with the sensor name so conflicting sensors
        /// can be listed by name.
        /// </summary>
        private class SensorPortParameter : StringParameterProxy
        {
            public string sensor;
        }

        private string[] availablePortsList;

        private delegate void AttributDelegate();
        /// <summary>
        /// The five proxies outside paramSet. They get their data source and server set directly,
        /// and ApplyPolledParameters commits them.
        /// </summary>
        private ArrayList polledParameters = new ArrayList(3);
        #region Constructor etc.
        public TrawlForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Texts, positions and list items come from resources. The distance spinner steps by 10 up
        /// to 10000, and the opening spinner goes up to 500. Cancel closes through its DialogResult
        /// without applying anything. The switch in comboBoxTrawlSystem_SelectedIndexChanged acts
        /// only on items whose text is ITI, Ifremer or PI.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrawlForm));
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.groupBoxTrawl = new System.Windows.Forms.GroupBox();
            this.labelTrawlSystem = new System.Windows.Forms.Label();
            this.buttonTrawlSetup = new System.Windows.Forms.Button();
            this.comboBoxTrawlPort = new System.Windows.Forms.ComboBox();
            this.labelTrawlPort = new System.Windows.Forms.Label();
            this.comboBoxTrawlSystem = new System.Windows.Forms.ComboBox();
            this.groupBoxManualParameters = new System.Windows.Forms.GroupBox();
            this.numericUpDownDistanceToTrawl = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownOpening = new System.Windows.Forms.NumericUpDown();
            this.checkBoxDistanceToTrawl = new System.Windows.Forms.CheckBox();
            this.checkBoxOpening = new System.Windows.Forms.CheckBox();
            this.groupBoxTrawl.SuspendLayout();
            this.groupBoxManualParameters.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDistanceToTrawl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpening)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonHelp
            // 
            this.buttonHelp.AccessibleDescription = null;
            this.buttonHelp.AccessibleName = null;
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.BackgroundImage = null;
            this.buttonHelp.Font = null;
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.AccessibleDescription = null;
            this.buttonApply.AccessibleName = null;
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.BackgroundImage = null;
            this.buttonApply.Font = null;
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // Cancel
            // 
            this.Cancel.AccessibleDescription = null;
            this.Cancel.AccessibleName = null;
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.BackgroundImage = null;
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Font = null;
            this.Cancel.Name = "Cancel";
            // 
            // OK
            // 
            this.OK.AccessibleDescription = null;
            this.OK.AccessibleName = null;
            resources.ApplyResources(this.OK, "OK");
            this.OK.BackgroundImage = null;
            this.OK.Font = null;
            this.OK.Name = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // groupBoxTrawl
            // 
            this.groupBoxTrawl.AccessibleDescription = null;
            this.groupBoxTrawl.AccessibleName = null;
            resources.ApplyResources(this.groupBoxTrawl, "groupBoxTrawl");
            this.groupBoxTrawl.BackgroundImage = null;
            this.groupBoxTrawl.Controls.Add(this.labelTrawlSystem);
            this.groupBoxTrawl.Controls.Add(this.buttonTrawlSetup);
            this.groupBoxTrawl.Controls.Add(this.comboBoxTrawlPort);
            this.groupBoxTrawl.Controls.Add(this.labelTrawlPort);
            this.groupBoxTrawl.Controls.Add(this.comboBoxTrawlSystem);
            this.groupBoxTrawl.Font = null;
            this.groupBoxTrawl.Name = "groupBoxTrawl";
            this.groupBoxTrawl.TabStop = false;
            // 
            // labelTrawlSystem
            // 
            this.labelTrawlSystem.AccessibleDescription = null;
            this.labelTrawlSystem.AccessibleName = null;
            resources.ApplyResources(this.labelTrawlSystem, "labelTrawlSystem");
            this.labelTrawlSystem.Font = null;
            this.labelTrawlSystem.Name = "labelTrawlSystem";
            // 
            // buttonTrawlSetup
            // 
            this.buttonTrawlSetup.AccessibleDescription = null;
            this.buttonTrawlSetup.AccessibleName = null;
            resources.ApplyResources(this.buttonTrawlSetup, "buttonTrawlSetup");
            this.buttonTrawlSetup.BackgroundImage = null;
            this.buttonTrawlSetup.Font = null;
            this.buttonTrawlSetup.Name = "buttonTrawlSetup";
            this.buttonTrawlSetup.Click += new System.EventHandler(this.buttonTrawlSetup_Click);
            // 
            // comboBoxTrawlPort
            // 
            this.comboBoxTrawlPort.AccessibleDescription = null;
            this.comboBoxTrawlPort.AccessibleName = null;
            resources.ApplyResources(this.comboBoxTrawlPort, "comboBoxTrawlPort");
            this.comboBoxTrawlPort.BackgroundImage = null;
            this.comboBoxTrawlPort.Font = null;
            this.comboBoxTrawlPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxTrawlPort.Items")});
            this.comboBoxTrawlPort.Name = "comboBoxTrawlPort";
            this.comboBoxTrawlPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxTrawlPort_SelectedIndexChanged);
            // 
            // labelTrawlPort
            // 
            this.labelTrawlPort.AccessibleDescription = null;
            this.labelTrawlPort.AccessibleName = null;
            resources.ApplyResources(this.labelTrawlPort, "labelTrawlPort");
            this.labelTrawlPort.Font = null;
            this.labelTrawlPort.Name = "labelTrawlPort";
            // 
            // comboBoxTrawlSystem
            // 
            this.comboBoxTrawlSystem.AccessibleDescription = null;
            this.comboBoxTrawlSystem.AccessibleName = null;
            resources.ApplyResources(this.comboBoxTrawlSystem, "comboBoxTrawlSystem");
            this.comboBoxTrawlSystem.BackgroundImage = null;
            this.comboBoxTrawlSystem.Font = null;
            this.comboBoxTrawlSystem.Items.AddRange(new object[] {
            resources.GetString("comboBoxTrawlSystem.Items"),
            resources.GetString("comboBoxTrawlSystem.Items1"),
            resources.GetString("comboBoxTrawlSystem.Items2")});
            this.comboBoxTrawlSystem.Name = "comboBoxTrawlSystem";
            this.comboBoxTrawlSystem.SelectedIndexChanged += new System.EventHandler(this.comboBoxTrawlSystem_SelectedIndexChanged);
            // 
            // groupBoxManualParameters
            // 
            this.groupBoxManualParameters.AccessibleDescription = null;
            this.groupBoxManualParameters.AccessibleName = null;
            resources.ApplyResources(this.groupBoxManualParameters, "groupBoxManualParameters");
            this.groupBoxManualParameters.BackgroundImage = null;
            this.groupBoxManualParameters.Controls.Add(this.numericUpDownDistanceToTrawl);
            this.groupBoxManualParameters.Controls.Add(this.numericUpDownOpening);
            this.groupBoxManualParameters.Controls.Add(this.checkBoxDistanceToTrawl);
            this.groupBoxManualParameters.Controls.Add(this.checkBoxOpening);
            this.groupBoxManualParameters.Font = null;
            this.groupBoxManualParameters.Name = "groupBoxManualParameters";
            this.groupBoxManualParameters.TabStop = false;
            // 
            // numericUpDownDistanceToTrawl
            // 
            this.numericUpDownDistanceToTrawl.AccessibleDescription = null;
            this.numericUpDownDistanceToTrawl.AccessibleName = null;
            resources.ApplyResources(this.numericUpDownDistanceToTrawl, "numericUpDownDistanceToTrawl");
            this.numericUpDownDistanceToTrawl.Font = null;
            this.numericUpDownDistanceToTrawl.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericUpDownDistanceToTrawl.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericUpDownDistanceToTrawl.Name = "numericUpDownDistanceToTrawl";
            this.numericUpDownDistanceToTrawl.ValueChanged += new System.EventHandler(this.numericUpDownDistanceToTrawl_ValueChanged);
            // 
            // numericUpDownOpening
            // 
            this.numericUpDownOpening.AccessibleDescription = null;
            this.numericUpDownOpening.AccessibleName = null;
            resources.ApplyResources(this.numericUpDownOpening, "numericUpDownOpening");
            this.numericUpDownOpening.Font = null;
            this.numericUpDownOpening.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.numericUpDownOpening.Name = "numericUpDownOpening";
            this.numericUpDownOpening.ValueChanged += new System.EventHandler(this.numericUpDownOpening_ValueChanged);
            // 
            // checkBoxDistanceToTrawl
            // 
            this.checkBoxDistanceToTrawl.AccessibleDescription = null;
            this.checkBoxDistanceToTrawl.AccessibleName = null;
            resources.ApplyResources(this.checkBoxDistanceToTrawl, "checkBoxDistanceToTrawl");
            this.checkBoxDistanceToTrawl.BackgroundImage = null;
            this.checkBoxDistanceToTrawl.Font = null;
            this.checkBoxDistanceToTrawl.Name = "checkBoxDistanceToTrawl";
            this.checkBoxDistanceToTrawl.CheckedChanged += new System.EventHandler(this.checkBoxDistanceToTrawl_CheckedChanged);
            // 
            // checkBoxOpening
            // 
            this.checkBoxOpening.AccessibleDescription = null;
            this.checkBoxOpening.AccessibleName = null;
            resources.ApplyResources(this.checkBoxOpening, "checkBoxOpening");
            this.checkBoxOpening.BackgroundImage = null;
            this.checkBoxOpening.Font = null;
            this.checkBoxOpening.Name = "checkBoxOpening";
            this.checkBoxOpening.CheckedChanged += new System.EventHandler(this.checkBoxOpening_CheckedChanged);
            // 
            // TrawlForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxManualParameters);
            this.Controls.Add(this.groupBoxTrawl);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = null;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrawlForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.TrawlForm_Closing);
            this.groupBoxTrawl.ResumeLayout(false);
            this.groupBoxManualParameters.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDistanceToTrawl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpening)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Constructor et.

        #region IDataSourceObserver Members

        /// <summary>
        /// NotifyActiveSourceChanged
        /// </summary>
        /// <param name="bstrServerApplication"></param>
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            // Affects only what later reads serverApplicationPrefix: PollValues on the rebuilt
            // port and sensor sets, and the port setup forms.
            this.serverApplicationPrefix = bstrServerApplication;
        }

        #endregion

        #region IFormControl Members
        /// <summary>
        /// p is an object array: item 0 is the service host and item 1 is optional state storage
        /// for the window position. Exceptions are swallowed, as in Activate.
        /// </summary>
        /// <param name="p"></param>
        public void Initialize(object p)
        {
            try
            {
                object[] handle = p as object[];

                // Services must be found before InitializeParameters, because later handlers build
                // their proxy sets from ParameterServer.
                ServiceLocator locator = new ServiceLocator(handle[0]);

                integrator = locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;
                ParameterServer = locator.LocateService(typeof(IParameterServer)) as IParameterServer;
                helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;

                // The state storage item is optional; without it Activate skips LoadState and
                // Closing skips SaveState.
                if (handle.Length > 1)
                {
                    stateStorage = handle[1] as IStructuredParameterStorage2;
                }

                InitializeParameters(ParameterServer);
            }
            catch (Exception /*Thrown away*/)
            {
            }
        }

        /// <summary>
        /// Activate
        /// </summary>
        /// <param name="lModeless"></param>
        /// <returns></returns>
        public uint Activate(int lModeless)
        {
            try
            {
                // Set the storage context if not already set to the last session saved
                if (stateStorage != null)
                {
                    // Runs before ShowDialog, so the restored Top and Left apply when the window
                    // first appears.
                    this.LoadState(stateStorage, false, null);
                }
                // Modal window
                ShowDialog();

                // ShowDialog blocks until the form closes, and the Closing handler has already
                // saved state and released services by then. Only after that are the proxy sets
                // terminated.
                TerminateParameters();
                integrator = null;
                ParameterServer = null;
            }
            catch (Exception /*Thrown away*/)
            {
            }
            // The result is 0 whether or not an exception was swallowed.
            return (uint)0;
        }

		#endregion

        #region Private

        /// <summary>
        /// EnableManualValues
        /// </summary>
        /// <param name="enable"></param>
        /// 
        private void EnableManualValues(bool enable)
        {
            // Enables or disables both check boxes and both spinners. The Auto flag handlers and
            // check box handlers can later set each spinner again on its own.
            foreach (Control c in groupBoxManualParameters.Controls)
            {
                c.Enabled = enable;
            }
        }

        /// <summary>
        /// PortSetupForm
        /// </summary>
        /// <param name="sPort"></param>
        private void PortSetupForm(string sPort)
        {
            // Chooses the setup form by port name prefix. For example "Serial2" opens the serial
            // form and "Lan1" the LAN form; any other name, including "None", only shows a
            // message.
            if (sPort.StartsWith("Serial"))
            {
                Lornevia.SensorIoManagement.PortSetup.SerialPortSetupForm serialSetupForm
                    = new Lornevia.SensorIoManagement.PortSetup.SerialPortSetupForm(sPort, serverApplicationPrefix, integrator);
                serialSetupForm.ShowDialog();
            }
            else if (sPort.StartsWith("Lan"))
            {
                Lornevia.SensorIoManagement.PortSetup.LanPortSetupForm lanSetupForm
                    = new Lornevia.SensorIoManagement.PortSetup.LanPortSetupForm(sPort, serverApplicationPrefix, integrator, true, false, null);
                lanSetupForm.ShowDialog();
            }
            else
            {
                MessageBox.Show("Invalid Port", sPort);
            }
        }


        /// <summary>
        /// InitializeParameters
        /// </summary>
        /// <param name="srv"></param>
        private void InitializeParameters(object srv)
        {
            // The two Auto flags are always bound under Trawl1, whatever equipment is selected.
            string rootDir = "EquipmentMgr/Trawl1/";

            paramSet = new ParameterProxySet(srv);

            paramSet.Add(availablePorts.Initialize(
                PortProviderString + AvailablePortsString));

            paramSet.Add(trawlSystem.Initialize("SensorDataSubscriptionManager/TrawlSystem"));
            paramSet.Add(selectedEquipment.Initialize("EquipmentMgr/SelectedEquipment"));

            //Manual parameters
            paramSet.Add(trawlOpeningAuto.Initialize(rootDir + "OpeningAuto"));
            paramSet.Add(distanceToTrawlAuto.Initialize(rootDir + "DistanceAuto"));

            //Read only parameters
            paramSet.Add(operationMode.Initialize((EKText.SounderOperationControlString + "/" + EKText.OperationModeString)));
            paramSet.Add(availableSensors.Initialize((EKText.SensorIOControlString + "/AvailableSensors")));

            // Handlers are attached before Subscribe at the end, so values delivered once
            // subscribed reach them.
            selectedEquipment.ValueChangeEvent
                += new ValueChangeEventHandler(this.SelectedEquipmentChanged);
            trawlSystem.ValueChangeEvent
                += new ValueChangeEventHandler(this.trawlSystem_ValueChangeEvent);
            trawlPort.ValueChangeEvent
                += new ValueChangeEventHandler(this.TrawlPortChanged);
            trawlProtocol.ValueChangeEvent
                += new ValueChangeEventHandler(this.TrawlProtocolChanged);

            //Manual parameters
            trawlOpeningAuto.ValueChangeEvent
                += new ValueChangeEventHandler(this.TrawlOpeningAutoChanged);

            distanceToTrawlAuto.ValueChangeEvent
                += new ValueChangeEventHandler(this.DistanceToTrawlAutoChanged);

            trawlOpening.ValueChangeEvent
                += new ValueChangeEventHandler(this.TrawlOpeningChanged);

            distanceToTrawl.ValueChangeEvent
                += new ValueChangeEventHandler(this.DistanceToTrawlChanged);

            operationMode.ValueChangeEvent
                += new ValueChangeEventHandler(this.OperationModeChanged);

            availablePorts.ValueChangeEvent
                += new ValueChangeEventHandler(this.AvailablePortsChanged);

            availableSensors.ValueChangeEvent
                += new ValueChangeEventHandler(this.AvailableSensorsChanged);

            // Any state change of the subscribed set re-evaluates whether Apply has something to
            // commit.
            paramSet.StateChanged
                += new StateChangeEventHandler(this.ParameterSetStateChanged);

            // Parameters that uses polling
            polledParameters.Add(trawlOpening);
            polledParameters.Add(distanceToTrawl);
            polledParameters.Add(trawlPort);
            polledParameters.Add(talkerID);
            polledParameters.Add(trawlProtocol);

            AddDataSource(polledParameters, serverApplicationPrefix);
            AddServer(polledParameters, srv);
            paramSet.Subscribe(serverApplicationPrefix);
        }

        /// <summary>
        /// AddDataSource
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="source"></param>
        private void AddDataSource(ArrayList parameters, String source)
        {
            foreach (ParameterProxy p in parameters)
            {
                p.DataSource = source;
            }
        }

        /// <summary>
        /// AddServer
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="server"></param>
        private void AddServer(ArrayList parameters, Object server)
        {
            foreach (ParameterProxy p in parameters)
            {
                p.Server = server;
            }
        }

        /// <summary>
        /// TerminateParameters
        /// </summary>
        private void TerminateParameters()
        {
            // StateChanged is unhooked first, so termination no longer drives buttonApply. The
            // port and sensor sets are null when their lists never arrived.
            paramSet.StateChanged
                -= new StateChangeEventHandler(this.ParameterSetStateChanged);
            paramSet.Terminate();
            if (null != paramSetPortProtocols)
                paramSetPortProtocols.Terminate();

            if (null != paramSetSensorPorts) paramSetSensorPorts.Terminate();
        }

        /// <summary>
        /// ApplyPolledParameters
        /// </summary>
        /// <param name="parameters"></param>
        private void ApplyPolledParameters(ArrayList parameters)
        {
            foreach (ParameterProxy p in parameters)
            {
                // Only proxies with a pending local change are committed.
                if (p.HasChanged())
                    p.AcceptChanges();
            }
        }

        /// <summary>
        /// ReleaseServices
        /// </summary>
        private void ReleaseServices()
        {
            // Clearing stateStorage after SaveState in Closing means nothing later writes the
            // position again. helpManager is kept.
            integrator = null;
            ParameterServer = null;
            stateStorage = null;
        }

        /// <summary>
        /// UpdateControlState
        /// </summary>
        private void UpdateControlState()
        {
            // Tests the replay bit. For example, a mode with OM_REPLAY set disables the whole
            // trawl group; the manual parameter group is left unchanged.
            uint currentOpMode = (uint)operationMode.GetValue();
            bool isReplayer = (currentOpMode & OperationModes.OM_REPLAY) != 0;
            this.groupBoxTrawl.Enabled = !isReplayer;
        }


        /// <summary>
        /// Returns true when the port has no protocol entry, its protocol is "None" or equals the
        /// requested one, or no sensor lists it as its PortNo. Otherwise it asks the user. On OK
        /// every listed sensor's PortNo is set to "None" and it returns true; on Cancel it returns
        /// false. Example: port "Serial1" with protocol "Other", and sensors GPS and Gyro on
        /// Serial1, gives "GPS,Gyro" and, on OK, writes "None" to both sensors' PortNo.
        /// </summary>
        private bool isPortChangeOK(string port, string protocol)
        {
            foreach (SerialPortProtocolParameter p in paramSetPortProtocols.Parameters)
            {
                if (p.serialPort == port)
                {
                    if ("None" == p.GetValue()) 
                        return true;

                    if (p.GetValue() == protocol )
                        return true;

                    string portUsers = null;

                    // If the sensor list has not arrived, portUsers stays null and the change is
                    // allowed.
                    if (paramSetSensorPorts != null)
                    foreach (SensorPortParameter sp in paramSetSensorPorts.Parameters)
                    {
                        if (sp.GetValue() == port)
                        {
                            if (null == portUsers)
                                portUsers = sp.sensor;
                            else
                            {
                                portUsers += ",";
                                portUsers += sp.sensor;
                            }
                        }
                    }
                    if (null == portUsers) 
                        return true;

                    string msg = port + " is already used by the following sensor(s):\r\n\r\n"
                                      + portUsers + "\r\n\r\n";
                    msg += "Continue will release the port from the conflicting sensors(s)";

                    if (DialogResult.OK == MessageBox.Show(this, msg, "Port protocol conflict",
                                                 MessageBoxButtons.OKCancel,
                                                 MessageBoxIcon.Warning))
                    {
                        // The joined list is split on commas again, so this relies on sensor names
                        // holding no comma.
                        string[] users = portUsers.Split(new char[] { ',' });
                        foreach (string s in users)
                        {
                            string SensorPortNoPath = EKText.SensorIOControlString + "/"
                                                    + EKText.SensorProviderString + "/"
                                                    + s + "/"
                                                    + "PortNo";

                            paramSet.SetStr(SensorPortNoPath, "None");
                        }
                        return true;
                    }

                    return false;
                }
            } // foreach (SerialPortProtocolParameter p in paramSetPortProtocols.Parameters)
            return true;
        }

	    /// <summary>
	    /// LoadState
	    /// </summary>
	    /// <param name="pUnkStateContext"></param>
	    /// <param name="bPartialLoad"></param>
	    /// <param name="pIUnkClientsEnum"></param>
	    public void LoadState(Object pUnkStateContext, bool bPartialLoad, Object pIUnkClientsEnum)
	    {
            ParamStg paramStorage;
            try
            {
                stateStorage = pUnkStateContext as IStructuredParameterStorage2;
                paramStorage = new ParamStg(pUnkStateContext);

                // Only Top and Left are restored, with the current bounds as the fallback; width
                // and height stay as designed. stateStorage is also replaced, so Closing saves
                // back into this same context.
                int top = paramStorage.GetLongValue("Top", this.Bounds.Top);
                int left = paramStorage.GetLongValue("Left", this.Bounds.Left);
                int height = this.Bounds.Height;
                int width = this.Bounds.Width;

                this.SetBounds(left, top, width, height);
            }
            catch (Exception /*Thrown away .. in lack of a better option*/)
            {
            }
	    }

	    /// <summary>
	    /// SaveState
	    /// </summary>
	    /// <param name="pUnkStateContext"></param>
	    /// <param name="bPartialSave"></param>
	    /// <param name="pIUnkClientsEnum"></param>
	    public void SaveState(Object pUnkStateContext, bool bPartialSave, Object pIUnkClientsEnum)
	    {
            ParamStg paramStorage;
            try
            {
                stateStorage = pUnkStateContext as IStructuredParameterStorage2;
                paramStorage = new ParamStg(pUnkStateContext);

                // Height and Width are written here but LoadState reads back only Top and Left.
                paramStorage.SetLongValue("Top", this.Bounds.Top);
                paramStorage.SetLongValue("Left", this.Bounds.Left);
                paramStorage.SetLongValue("Height", this.Bounds.Height);
                paramStorage.SetLongValue("Width", this.Bounds.Width);

            }
            catch (Exception /*Thrown away .. in lack of a better option*/)
            {
            }
	    }	

        #endregion
        #region dcom source event handles

        public void AvailablePortsChanged(Object sender, ValueChangeEventArgs args)
        {
            // Called from a server thread, the handler posts itself to the UI thread with the same
            // arguments and returns; every handler below uses the same pattern.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ValueChangeEventHandler(this.AvailablePortsChanged), new Object[] { sender, args });
                return;
            }

            if (null == args.parameterValue)
                return;

            // The value is a comma-separated port list. An empty string splits into one empty
            // name, so the length test further down still passes.
            availablePortsList = args.parameterValue.ToString().Split(new char[] { ',' });

            if (null != availablePortsList)
            {
                foreach (string s in availablePortsList)
                {
                    // Names containing "eplay" are left out of the combo box but still get a
                    // protocol proxy below.
                    if (!s.Contains("eplay"))
                        comboBoxTrawlPort.Items.Add(s);
                }
            }

            if ((null != availablePortsList) && (0 != availablePortsList.Length))
            {

                // Each new list replaces the whole protocol set. The old set is terminated, one
                // proxy per port is built under that port's Protocol path, and a single poll reads
                // the current protocols.
                if (null == paramSetPortProtocols)
                {
                    paramSetPortProtocols = new ParameterProxySet(ParameterServer);
                }
                else
                {
                    paramSetPortProtocols.Terminate();
                    paramSetPortProtocols = null;
                    paramSetPortProtocols = new ParameterProxySet(ParameterServer);
                }

                foreach (string s in availablePortsList)
                {
                    SerialPortProtocolParameter param = new SerialPortProtocolParameter();
                    param.serialPort = s;
                    paramSetPortProtocols.Add(param.Initialize(
                             EKText.SensorIOControlString + "/"
                           + EKText.PortProviderString + "/" + s + "/"
                           + ProtocolString));
                }
                paramSetPortProtocols.ParameterChanged
                     += new ParameterChangeEventHandler(SerialPortProtocolChanged);
                paramSetPortProtocols.PollValues(serverApplicationPrefix);
            }
        }


        public void AvailableSensorsChanged(Object sender, ValueChangeEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ValueChangeEventHandler(this.AvailableSensorsChanged), new Object[] { sender, args });
                return;
            }

            if (null == args.parameterValue)
                return;

            // Same rebuild as for ports, with one PortNo proxy per sensor name. isPortChangeOK
            // uses these to find which sensors occupy a port.
            string[] availableSensorsList = args.parameterValue.ToString().Split(new char[] { ',' });

            if ((null != availableSensorsList) && (0 != availableSensorsList.Length))
            {

                if (null == paramSetSensorPorts)
                {
                    paramSetSensorPorts = new ParameterProxySet(ParameterServer);
                }
                else
                {
                    paramSetSensorPorts.Terminate();
                    paramSetSensorPorts = null;
                    paramSetSensorPorts = new ParameterProxySet(ParameterServer);
                }

                foreach (string s in availableSensorsList)
                {
                    SensorPortParameter param = new SensorPortParameter();
                    param.sensor = s;
                    paramSetSensorPorts.Add(param.Initialize(
                             EKText.SensorIOControlString + "/"
                           + EKText.SensorProviderString + "/" + s + "/"
                           + SensorPortNoString));
                }
                paramSetSensorPorts.ParameterChanged
                     += new ParameterChangeEventHandler(SensorPortsChanged);
                paramSetSensorPorts.PollValues(serverApplicationPrefix);
            }
        }

        public void TrawlPortChanged(Object sender, ValueChangeEventArgs args)
        {
         
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ValueChangeEventHandler(TrawlPortChanged), new Object[] { sender, args });
                return;
            }

            // NoSource notifications carry no usable value, so they are skipped here and in the
            // handlers below.
            if (ChangeType.NoSource == args.changeType)
                return;

            if (null == args.parameterValue) return;

            // FindStringExact returns -1 for a port not in the list, which clears the selection. A
            // changed index raises comboBoxTrawlPort_SelectedIndexChanged, which writes the port
            // back into trawlPort.
            comboBoxTrawlPort.SelectedIndex
              = comboBoxTrawlPort.FindStringExact(args.parameterValue.ToString());


            // Points the protocol proxy at the selected port and sets it to Nmea locally. For
            // example, value "Serial3" gives the PortProviderString prefix plus
            // "Serial3/Protocol".
            trawlProtocol.Path = (PortProviderString + args.parameterValue.ToString() + "/" + ProtocolString);
            trawlProtocol.SetValue("Nmea");
        }

        public void SerialPortProtocolChanged(Object sender, ParameterChangeEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ParameterChangeEventHandler(SerialPortProtocolChanged), new Object[] { sender, args });
                return;
            }

            // Runs on the UI thread. The protocol values themselves are read directly by
            // isPortChangeOK.
            paramSetPortProtocols.IsValid();

        }


        public void SensorPortsChanged(Object sender, ParameterChangeEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ParameterChangeEventHandler(SensorPortsChanged), new Object[] { sender, args });
                return;
            }

            paramSetSensorPorts.IsValid();
        }

		public void TrawlProtocolChanged(Object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(TrawlProtocolChanged), new Object[] { sender, args });
				return;
			}

            // Server changes to the protocol update no control; trawlProtocol is set to Nmea
            // locally whenever a port is selected.
            if (ChangeType.NoSource == args.changeType)
                return;

		} // TrawlProtocolChanged(Object sender, ValueChangeEventArgs args)


		public void SelectedEquipmentChanged(Object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(SelectedEquipmentChanged), new Object[] { sender, args });
				return;
			}
			try			
			{

                if (ChangeType.NoSource == args.changeType)
                {
                    // With no source, the handler only re-reads the port of the current sensor.
                    trawlPort.PollValue(this.SensorPath + TrawlSensorString + "/" + SensorPortNoString);
                    return;
                }

                if (args.parameterValue == null)
                    return;

                // Purse1 selects the PI item and PI30 paths. Trawl1 writes the remembered trawl
                // sensor back into trawlSystem and selects its item. Other equipment changes
                // nothing except disabling Apply. A changed combo index also runs
                // comboBoxTrawlSystem_SelectedIndexChanged.
                switch (args.parameterValue.ToString())
                {
                    case "Purse1":
                        TrawlSensorString = TrawlPI30Sensor;
                        comboBoxTrawlSystem.SelectedIndex
                          = comboBoxTrawlSystem.FindStringExact("PI");

                        break;

                    case "Trawl1":
                        switch (this.trawlSensorType)
                        {
                            case TrawlSensorType.ITI:
                                trawlSystem.SetValue(TrawlITISensor);
                                TrawlSensorString = TrawlITISensor;
                                break;
                            case TrawlSensorType.Ifremer:
                                trawlSystem.SetValue(TrawlIfremerSensor);
                                TrawlSensorString = TrawlIfremerSensor;
                                break;
                        }
                        comboBoxTrawlSystem.SelectedIndex
                        = comboBoxTrawlSystem.FindStringExact(TrawlSensorString);
                        break;
                    default:
                        break;
                }
                // The values just shown came from the server, so Apply is disabled again.
                buttonApply.Enabled = false;
			}
			catch(Exception //Never mind if we fail - we will try again next time.
                )
			{
			}
		} // SelectedEquipmentChanged

        private void trawlSystem_ValueChangeEvent(Object sender, ValueChangeEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ValueChangeEventHandler(trawlSystem_ValueChangeEvent), new Object[] { sender, args });
                return;
            }
            try
            {
                if (ChangeType.NoSource == args.changeType)
                {
                    trawlPort.PollValue(this.SensorPath + TrawlSensorString + "/" + SensorPortNoString);
                    return;
                }

                if (null == args.parameterValue)
                    return;

                // Only ITI and Ifremer update the remembered sensor type; any other value, PI30
                // included, leaves the selection as it is.
                switch (args.parameterValue.ToString())
                {
                    case TrawlIfremerSensor:
                        trawlSensorType = TrawlSensorType.Ifremer; ;
                        TrawlSensorString = TrawlIfremerSensor;
                        comboBoxTrawlSystem.SelectedIndex = comboBoxTrawlSystem.FindStringExact(TrawlIfremerSensor);
                        break;
                    case TrawlITISensor:
                        trawlSensorType = TrawlSensorType.ITI;
                        TrawlSensorString = TrawlITISensor;
                        comboBoxTrawlSystem.SelectedIndex = comboBoxTrawlSystem.FindStringExact(TrawlITISensor);
                        break;
                    default:
                        break;
                }
                buttonApply.Enabled = false;
            }
            catch (Exception //Never mind if we fail - we will try again next time.
                )
            {
            }

        } 

		/// <summary>
		/// ParameterSetStateChanged
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ParameterSetStateChanged(object sender, EventArgs e)
		{
            // Apply is enabled exactly when the subscribed set holds uncommitted changes.
            buttonApply.Enabled = paramSet.HasChanges();
		}

		public void TrawlOpeningAutoChanged(Object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(TrawlOpeningAutoChanged), new Object[] { sender, args });
				return;
			}

            if (ChangeType.NoSource == args.changeType)
                return;

            if (null == args.parameterValue)
                return;

            // Manual or Automatic?
            // Automatic is the default setting
            if ("0" == args.parameterValue.ToString())
            {
                checkBoxOpening.Checked = true;
                numericUpDownOpening.Enabled = true;
            }
            else
            {
                checkBoxOpening.Checked = false;
                numericUpDownOpening.Enabled = false;
            }
		} 


		public void DistanceToTrawlAutoChanged(Object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(DistanceToTrawlAutoChanged), new Object[] { sender, args });
				return;
			}

            if (ChangeType.NoSource == args.changeType)
                return;

            if (null == args.parameterValue)
                return;

            // Manual or Automatic?
            // Automatic is the default setting
            if ("0" == args.parameterValue.ToString())
            {
                checkBoxDistanceToTrawl.Checked = true;
                numericUpDownDistanceToTrawl.Enabled = true;
            }
            else
            {
                checkBoxDistanceToTrawl.Checked = false;
                numericUpDownDistanceToTrawl.Enabled = false;
            }
	} 

		public void TrawlOpeningChanged(Object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(TrawlOpeningChanged), new Object[] { sender, args });
				return;
			}

            if (ChangeType.NoSource == args.changeType)
                return;

            if (null == args.parameterValue)
                return;

			// NumericUpDown rejects values outside its 0 to 500 range with an
			// ArgumentOutOfRangeException. An accepted value raises
			// numericUpDownOpening_ValueChanged, which enables Apply.
			numericUpDownOpening.Value = Convert.ToDecimal(args.parameterValue.ToString());
		} 

		public void DistanceToTrawlChanged(Object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(DistanceToTrawlChanged), new Object[] { sender, args });
				return;
			}

            if (ChangeType.NoSource == args.changeType)
                return;

            if (null == args.parameterValue)
                return;

			// The same range rule applies here with the 0 to 10000 limits of the distance spinner.
			numericUpDownDistanceToTrawl.Value = Convert.ToDecimal(args.parameterValue.ToString());
		} 


        public void OperationModeChanged(Object sender, ValueChangeEventArgs args)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new ValueChangeEventHandler(OperationModeChanged), new Object[] { sender, args });
                return;
            }

            if (ChangeType.NoSource == args.changeType)
                return;

            // The operation mode value itself is read from the proxy, not from args.
            UpdateControlState();
        }


		/// <summary>
		/// TrawlForm_Closing
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TrawlForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            // Save the current settings for storage
            if (stateStorage != null)
                this.SaveState(stateStorage, false, null);

            // Runs before Activate's TerminateParameters, so services are dropped while the proxy
            // sets are still live.
            ReleaseServices();
		}


		#endregion


		#region Button handling

        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            if (null != helpManager)
                helpManager.ShowHelp(this, "ek6_para_trawl.html");
        }


        private void buttonApply_Click(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        void ApplyChanges()
        {
            // A changed port other than "None" first goes through the protocol conflict check with
            // Nmea. If the user cancels, the local port is discarded and PollValue with no path
            // re-reads the server value on the current path.
            if (trawlPort.HasChanged() && trawlPort.GetValue().CompareTo("None") != 0)
            {
                if (isPortChangeOK(trawlPort.GetValue(), "Nmea"))
                {
                    // On the conflict path, every changed polled proxy is committed along with the
                    // subscribed set.
                    ApplyPolledParameters(polledParameters);
                    paramSet.AcceptChanges();
                    buttonApply.Enabled = paramSet.HasChanges();
                    return;
                }

                //return the changes
                trawlPort.RejectChanges();
                trawlPort.PollValue();
                return;
            }

            // When the port is unchanged or "None", only trawlPort, trawlOpening and
            // distanceToTrawl are committed among the polled proxies, then the subscribed set.
            trawlPort.AcceptChanges();
            trawlOpening.AcceptChanges();
            distanceToTrawl.AcceptChanges();
            paramSet.AcceptChanges();
            buttonApply.Enabled = paramSet.HasChanges();
        }

		// OK button clicked
        private void OK_Click(object sender, EventArgs e)
		{
            ApplyChanges();
            // Close raises the Closing handler, which saves the position before ShowDialog returns
            // in Activate.
            this.DialogResult = DialogResult.OK;
            Close();
        }


        // Setup button clicked
        private void buttonTrawlSetup_Click(object sender, EventArgs e)
        {
            // Passes the combo text, so a port typed or selected there picks the serial or LAN
            // setup form.
            PortSetupForm(comboBoxTrawlPort.Text);
        }

        // Install Sensor combobox changed
        private void comboBoxTrawlSystem_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (null == comboBoxTrawlSystem.SelectedItem)
                return;

            string SensorPortPath = EKText.SensorIOControlString + "/" +
                                    EKText.SensorProviderString + "/";
            // Defaults used by the Ifremer and PI cases. ITI overrides the talker ID with "II",
            // and PI overrides the equipment with "Purse1".
            string talkerIDString = "None";
            string equipmentString = "Trawl1";

            switch (comboBoxTrawlSystem.SelectedItem.ToString())
            {
                case TrawlITISensor:
                    // Write the PreferedTalkerIDString value - To get the calibration to work always "II" for ITI 
                    selectedEquipment.SetValue(equipmentString); 
                    TrawlSensorString = TrawlITISensor;

                    trawlSystem.SetValue(TrawlITISensor);
                    talkerIDString = "II";

                    PollOpeningAndDistance(equipmentString, "OpeningValManual", "DistanceValManual");
           
                    EnableManualValues(true); // Enable the Manual Parameters
                    break;

                case TrawlIfremerSensor:
                    selectedEquipment.SetValue(equipmentString);
                    TrawlSensorString = TrawlIfremerSensor;

                    trawlSystem.SetValue(TrawlIfremerSensor);

                   // Enable the Manual Parameters
                    EnableManualValues(true);
                    PollOpeningAndDistance(equipmentString, "OpeningValManual", "DistanceValManual");

                    break;

                // PI writes no trawlSystem value and reads opening and distance from Purse1's
                // Opening and Distance leaves. For example: EquipmentMgr/Purse1/Opening.
                case "PI": // PI or PI30 - either way this is the item name in the combo box list
                    equipmentString = "Purse1";
                    selectedEquipment.SetValue(equipmentString);
                    TrawlSensorString = TrawlPI30Sensor;

                    // Disable the Manual Parameter controls
                    EnableManualValues(false);
                    PollOpeningAndDistance(equipmentString, "Opening", "Distance");
                    break;
            }

            // Points trawlPort at the chosen sensor's PortNo and marks it changed, so the next
            // ApplyChanges takes the port path and runs the conflict check.
            trawlPort.PollValue(SensorPath + TrawlSensorString + "/" + SensorPortNoString);
            trawlPort.SetChanged();

            // For example, ITI gives the SensorPath prefix plus "ITI/PreferedTalkerID", set to
            // "II".
            talkerID.Path = SensorPortPath + TrawlSensorString + "/PreferedTalkerID";
            talkerID.SetValue(talkerIDString);
            talkerID.SetChanged();

            buttonApply.Enabled = paramSet.HasChanges();
        }

        /// <summary>
        /// Re-points both value proxies at the equipment's leaves and marks them changed, so Apply
        /// writes them back. For example, Trawl1 with "OpeningValManual" polls
        /// EquipmentMgr/Trawl1/OpeningValManual.
        /// </summary>
        private void PollOpeningAndDistance(string equipmentName, string opening, string distance)
        {
            // Read the latest used Distance and Trawl Opening value
            trawlOpening.PollValue("EquipmentMgr/"
                + equipmentName + "/" + opening);
            trawlOpening.SetChanged();

            distanceToTrawl.PollValue("EquipmentMgr/"
                + equipmentName + "/" + distance);
            distanceToTrawl.SetChanged();
     }
        // Trawl port selected
        private void comboBoxTrawlPort_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (null == comboBoxTrawlPort.SelectedItem)
                return;

            // Each selection, including one made by TrawlPortChanged, writes the port and sets
            // that port's protocol to Nmea locally.
            trawlPort.SetValue(comboBoxTrawlPort.SelectedItem.ToString());
            trawlProtocol.Path = (EKText.SensorIOControlString + "/"
                + EKText.PortProviderString + "/"
                + comboBoxTrawlPort.SelectedItem.ToString() + "/"
                + ProtocolString);
            trawlProtocol.SetValue("Nmea");

            string portValue = comboBoxTrawlPort.SelectedItem.ToString();
            // The Setup button is enabled only for a real port, since PortSetupForm has no form
            // for "None".
            if ("None" == portValue)
            {
                this.buttonTrawlSetup.Enabled = false;
             }
            else
            {
                this.buttonTrawlSetup.Enabled = true;
            }
            buttonApply.Enabled = paramSet.HasChanges();
        }

        // Manual or automatic controls
        private void checkBoxOpening_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBoxOpening.Checked)
            {
                numericUpDownOpening.Enabled = true;
            }
            else
            {
                numericUpDownOpening.Enabled = false;
            }
            // A checked box means manual, written as 0; unchecked means automatic, written as 1.
            trawlOpeningAuto.SetValue(numericUpDownOpening.Enabled ? 0 : 1);
            buttonApply.Enabled = paramSet.HasChanges();
        }

        // Manual or automatic controls
        private void checkBoxDistanceToTrawl_CheckedChanged(object sender, System.EventArgs e)
        {
            if (checkBoxDistanceToTrawl.Checked)
            {
                numericUpDownDistanceToTrawl.Enabled = true;
            }
            else
            {
                numericUpDownDistanceToTrawl.Enabled = false;
            }
            // Same encoding for the distance flag: 0 for manual when checked, 1 for automatic.
            distanceToTrawlAuto.SetValue(numericUpDownDistanceToTrawl.Enabled ? 0 : 1);
            buttonApply.Enabled = paramSet.HasChanges();
        }

        // Manual value changed
        private void numericUpDownOpening_ValueChanged(object sender, System.EventArgs e)
        {
            trawlOpening.SetValue(Convert.ToDouble(numericUpDownOpening.Value));
            // Apply is enabled even when the new value was pushed in from the server by
            // TrawlOpeningChanged.
            buttonApply.Enabled = true;
        }

        // Manual value changed
        private void numericUpDownDistanceToTrawl_ValueChanged(object sender, System.EventArgs e)
        {
            distanceToTrawl.SetValue(Convert.ToDouble(numericUpDownDistanceToTrawl.Value));
            // Apply is enabled the same way when DistanceToTrawlChanged sets the value.
            buttonApply.Enabled = true;
        }

		#endregion
	}
}

/*
 * Presents a modal dialog for choosing the port and protocol that supply motion data, binding two
 * combo boxes to values kept on a parameter server. Initialize locates services and subscribes a
 * proxy set whose change events fill and select the combo boxes. Activate restores the window
 * position, shows the dialog, then unsubscribes. Apply or OK runs ReadyForApply, then SetChanges
 * writes port, protocol, stabilisation source and timeout into proxies, and the set is accepted,
 * possibly after the user agrees to release a port other sensors hold. Server callbacks arriving
 * off the UI thread are re-posted with BeginInvoke before they touch controls, and operation mode
 * bits gate setup and port changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.SensorIoManagement.PortSetup;

namespace Lornevia.ShipAndEnvironmentData.Motion
{
	/// <summary>
	/// The class is exposed to COM under a fixed GUID and ProgId so a host can create it by those
	/// identifiers and drive it through the implemented interfaces.
	/// </summary>
	[Guid("70C0F6A9-C11D-43ce-9294-545065312F96")]
	[ProgId("Lornevia.Installation.MotionForm")]
	[ComVisible(true)]
	public class MotionForm : System.Windows.Forms.Form, IDataSourceObserver, IFormControl, IPersistState
	{
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Label labelMotionProtocol;
		private System.Windows.Forms.Button buttonMotionSetup;
		private System.Windows.Forms.ComboBox comboBoxMotionPort;
		private System.Windows.Forms.Label labelMotionPort;
		private System.Windows.Forms.ComboBox comboBoxMotionProtocol;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Source name passed to Subscribe, PollValues and the setup forms; it starts as "Local"
		/// and is replaced by NotifyActiveSourceChanged.
		/// </summary>
		private string serverApplicationPrefix = "Local";

		// Help Manager
		private Lornevia.CommonAndInterfaces.Interop.HelpManagement.IHelpMgr helpManager = null;
		/// <summary>
		/// Handed to each port setup form opened by PortSetupForm.
		/// </summary>
		private Lornevia.CommonAndInterfaces.InteropInterfaces.IComponentIntegrator integrator = null;

		/// <summary>
		/// Used to build the per-port and per-sensor proxy sets when the port or sensor lists
		/// arrive.
		/// </summary>
		private Lornevia.CommonAndInterfaces.InteropInterfaces.IParameterServer ParameterServer = null;
		/// <summary>
		/// Window position storage, set by Initialize, LoadState or SaveState and cleared by
		/// ReleaseServices when the form closes.
		/// </summary>
		private Lornevia.CommonAndInterfaces.InteropInterfaces.IStructuredParameterStorage2 stateStorage = null;

		/// <summary>
		/// Leaf names appended to server paths, e.g. SensorPath + sensor + "/" + "PortNo".
		/// </summary>
		private const string SensorPortNoString = "PortNo";
		private const string ProtocolString     = "Protocol";
		private const string RxCharTimeoutString = "RxCharTimeout";

		/// <summary>
		/// Protocol names as stored on the server; the constructor registers them in this order, so
		/// a protocol combo index doubles as a protocolMap index.
		/// </summary>
		private const string ProtocolAscii = "Ascii";
		private const string ProtocolEM1000 = "EM1000";
		private const string ProtocolEM3000 = "EM3000";

		private readonly string MotionBinarySensor = EKText.MotionBinaryString;
		private readonly string MotionAsciiSensor = EKText.MotionAsciiString;
		/// <summary>
		/// Sensor node (binary or ascii) under which the motion port is written; SetChanges
		/// switches it by protocol and the None branch restores motionPort's path with it.
		/// </summary>
		private string MotionSensorString = EKText.MotionAsciiString;


		private MotionProtocol protocolMap = new MotionProtocol();
		/// <summary>
		/// The first SelectedIndexChanged of each combo is taken as the initial load from the
		/// server and not marked as a user change; later ones mark the proxy changed and enable
		/// Apply.
		/// </summary>
		private bool motionProtocolInitialized = false;
		private bool motionPortInitialized = false;
		/// <summary>
		/// Set when a GPT or WBT entry is picked outside replay; lets CheckOKStatus enable OK
		/// without a protocol and makes UpdateControlState keep the protocol box disabled.
		/// </summary>
		private bool TransceiverPortSelected = false;
		/// <summary>
		/// Cached from the OM_REPLAY bit by UpdateControlState; until an operation mode change
		/// arrives it stays false, so the combo handlers behave as if not replaying.
		/// </summary>
		private bool bReplay = false;

		/// <summary>
		/// Both prefixes end with "/" so a node name and leaf can be appended directly.
		/// </summary>
		private readonly string SensorPath = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/";
		private readonly string PortProviderString = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/";
		private const string MotionSourceString = "MotionSource";
		private const string MotionPortString   = "MotionPort";
		private const string AvailablePortsString = "AvailablePorts"; // Ports currently open that can be used for motion binary etc.
		/// <summary>
		/// paramSet is the subscribed main set; the other two hold one proxy per available port's
		/// Protocol and per sensor's PortNo, and are rebuilt each time their list changes.
		/// </summary>
		private ParameterProxySet paramSet;
		private ParameterProxySet paramSetPortProtocols;
		private ParameterProxySet paramSetSensorPorts;
		
		/// <summary>
		/// Remembers the port name the proxy was created for, so isPortChangeOK can match a port
		/// without parsing the path.
		/// </summary>
		class SerialPortProtocolParameter : StringParameterProxy
		{
			public string serialPort;
		}

		/// <summary>
		/// Remembers the sensor name, used to list conflicting sensors and to clear motion sensors
		/// in SetChanges.
		/// </summary>
		class SensorPortParameter : StringParameterProxy
		{
			public string sensor;
		}

		private string[] availablePortsList;

		#region Registry Paths
		/// <summary>
		/// Created without a path; SetChanges points it at the chosen port's RxCharTimeout node
		/// before writing "0".
		/// </summary>
		private StringParameterProxy motionRxCharTimeout = new StringParameterProxy();

		/// <summary>
		/// Bit flags; OM_NORMAL gates transceiver setup and OM_REPLAY blocks port and protocol
		/// changes.
		/// </summary>
		private IntParameterProxy operationMode = new IntParameterProxy();
		#endregion

		/// <summary>
		/// Builds the controls, registers the three protocols and fills the protocol list; OK
		/// starts disabled until CheckOKStatus sees a usable selection.
		/// </summary>
		public MotionForm()
		{
            // Invariant culture keeps string and number formatting on this thread independent of
            // the machine's regional settings.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

			InitializeComponent();

			// Order matters: ProtocolBoxEnable lists display names by index 0 to 2 and SetChanges
			// maps SelectedIndex back through GetProtocolName.
			protocolMap.AddProtocol(ProtocolAscii, "Sounder / TSS1"); 
			protocolMap.AddProtocol(ProtocolEM1000, "Lornevia EM1000"); 
			protocolMap.AddProtocol(ProtocolEM3000, "Lornevia EM3000"); 

			ProtocolBoxEnable(true);			
			OK.Enabled = false;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on an explicit Dispose, not from the finalizer
			// path.
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MotionForm));
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.labelMotionProtocol = new System.Windows.Forms.Label();
            this.buttonMotionSetup = new System.Windows.Forms.Button();
            this.comboBoxMotionPort = new System.Windows.Forms.ComboBox();
            this.labelMotionPort = new System.Windows.Forms.Label();
            this.comboBoxMotionProtocol = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // Cancel
            // 
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Name = "Cancel";
            // 
            // OK
            // 
            resources.ApplyResources(this.OK, "OK");
            this.OK.Name = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // labelMotionProtocol
            // 
            resources.ApplyResources(this.labelMotionProtocol, "labelMotionProtocol");
            this.labelMotionProtocol.Name = "labelMotionProtocol";
            // 
            // buttonMotionSetup
            // 
            resources.ApplyResources(this.buttonMotionSetup, "buttonMotionSetup");
            this.buttonMotionSetup.Name = "buttonMotionSetup";
            this.buttonMotionSetup.Click += new System.EventHandler(this.buttonMotionSetup_Click);
            // 
            // comboBoxMotionPort
            // 
            resources.ApplyResources(this.comboBoxMotionPort, "comboBoxMotionPort");
            this.comboBoxMotionPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxMotionPort.Items")});
            this.comboBoxMotionPort.Name = "comboBoxMotionPort";
            this.comboBoxMotionPort.SelectedIndexChanged += new System.EventHandler(this.comboBoxMotionPort_SelectedIndexChanged);
            // 
            // labelMotionPort
            // 
            resources.ApplyResources(this.labelMotionPort, "labelMotionPort");
            this.labelMotionPort.Name = "labelMotionPort";
            // 
            // comboBoxMotionProtocol
            // 
            resources.ApplyResources(this.comboBoxMotionProtocol, "comboBoxMotionProtocol");
            this.comboBoxMotionProtocol.Name = "comboBoxMotionProtocol";
            this.comboBoxMotionProtocol.SelectedIndexChanged += new System.EventHandler(this.comboBoxMotionProtocol_SelectedIndexChanged);
            // 
            // MotionForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelMotionProtocol);
            this.Controls.Add(this.buttonMotionSetup);
            this.Controls.Add(this.comboBoxMotionPort);
            this.Controls.Add(this.labelMotionPort);
            this.Controls.Add(this.comboBoxMotionProtocol);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MotionForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.MotionForm_Closing);
            this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Subscribe already used the earlier prefix, so a change here affects only later polls and
		/// the setup forms.
		/// </summary>
		public void NotifyActiveSourceChanged(string bstrServerApplication)
		{
			serverApplicationPrefix = bstrServerApplication;
		}

		/// <summary>
		/// p is an object array: item 0 is the service host and item 1 is optional state storage for
		/// the window position. Every exception is swallowed, as in Activate.
		/// </summary>
		public void Initialize(object p)
		{
			try
			{
				// If p is not an object array, handle is null and the next line throws; the catch
				// then leaves every service unset.
				object[] handle = p as object[];

				ServiceLocator locator = new ServiceLocator(handle[0]);

				integrator = locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;
				ParameterServer = locator.LocateService(typeof(IParameterServer)) as IParameterServer;
				helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;

				// The second item is optional; without it no window position is loaded or saved.
				if (handle.Length > 1)
				{
					stateStorage = handle[1] as IStructuredParameterStorage2;
				}

				// Runs last because the change handlers build proxy sets from ParameterServer,
				// which must already be located.
				InitializeParameters(ParameterServer);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Blocks in ShowDialog until the form closes, then unsubscribes and drops service
		/// references; it returns 0 even when an exception was swallowed.
		/// </summary>
		public uint Activate(int lModeless)
		{
			try
			{
				// Position is restored before the dialog is shown so it opens where it was last
				// saved.
				if(stateStorage != null)
					this.LoadState(stateStorage, false, null);

				this.ShowDialog();

				TerminateParameters(); // paramSet is type ParameterProxySet. The object contains a collection of ParameterProxy parameters, Terminate here unregisters each from server
				integrator = null;
				ParameterServer = null;
			}
			catch (Exception)
			{
			}
			return 0;
		}

		/// <summary>
		/// Clearing the items also drops the selection, so disabling leaves SelectedIndex at -1 for
		/// CheckOKStatus and ReadyForApply; enabling refills the three names without restoring the
		/// earlier choice.
		/// </summary>
		private void ProtocolBoxEnable(bool enable)
		{
			comboBoxMotionProtocol.Items.Clear();
			comboBoxMotionProtocol.Text = "";
			if (enable)
			{
				comboBoxMotionProtocol.Items.Add(protocolMap.GetDisplayName(0));
				comboBoxMotionProtocol.Items.Add(protocolMap.GetDisplayName(1));
				comboBoxMotionProtocol.Items.Add(protocolMap.GetDisplayName(2));
			}
			comboBoxMotionProtocol.Enabled = enable;
		}

		/// <summary>
		/// Picks a setup dialog by the port name's prefix, e.g. "Lan2" opens LanPortSetupForm; GPT
		/// or WBT ports open the analog sensor setup only when OM_NORMAL is set, and any other
		/// name, such as "None", gets a message.
		/// </summary>
		private void PortSetupForm(string sPort)
		{
			if (sPort.StartsWith("Serial"))
			{
				SerialPortSetupForm serialPortSetupForm = new SerialPortSetupForm(sPort, serverApplicationPrefix, integrator);
				serialPortSetupForm.ShowDialog();
			}
			else if (sPort.StartsWith("Lan"))
			{
				LanPortSetupForm lanPortSetupForm = new LanPortSetupForm(sPort, serverApplicationPrefix, integrator, true, false, null);
				lanPortSetupForm.ShowDialog();
			}
			else if (sPort.StartsWith("GPT") || sPort.StartsWith("WBT"))
			{
				// Should only be visible / accessable if running.
				bool bIsRunning = ((operationMode.GetValue() & (long)OperationModes.OM_NORMAL) != 0);
				if (bIsRunning)
				{
					AnalogMotionSensorSetupForm analogMotionSensorSetupForm = new AnalogMotionSensorSetupForm(sPort, serverApplicationPrefix,integrator);
					analogMotionSensorSetupForm.ShowDialog();
				} else {
					MessageBox.Show("Not running", sPort);
				}
			} else {
				MessageBox.Show("Invalid Port", sPort);
			}
		}

		/// <summary>
		/// motionProtocol and motionPort start without a path; SetChanges assigns their paths and
		/// MotionPortChanged and StabilisationConfigChanged poll them with explicit paths.
		/// </summary>
		private StringParameterProxy motionProtocol = new StringParameterProxy();
		private StringParameterProxy motionPort = new StringParameterProxy();

		private StringParameterProxy availablePorts = new StringParameterProxy();
		/// <summary>
		/// Its comma-separated names are appended to the port combo by
		/// InstalledTransceiversChanged.
		/// </summary>
		private StringParameterProxy installedTransceivers = new StringParameterProxy();

		/// <summary>
		/// Holds the stabilisation source: a motion sensor name, the GPT transceiver string, or
		/// "None", as written by SetChanges.
		/// </summary>
		private StringParameterProxy stabilisationConfig = new StringParameterProxy();

		#region Initialization / Deinitialization
		/// <summary>
		/// Receives the chosen transceiver name for GPT or WBT ports and is set to "" for any other
		/// port.
		/// </summary>
		private StringParameterProxy transceiverSensorSource = new StringParameterProxy();
		private StringParameterProxy availableSensors = new StringParameterProxy();

		/// <summary>
		/// Fixed-path proxies are initialized here, while motionProtocol, motionPort and
		/// motionRxCharTimeout join the set pathless. Handlers are attached before Subscribe so any
		/// values the subscription delivers reach them.
		/// </summary>
		private void InitializeParameters(object srv)
		{
			paramSet = new ParameterProxySet(srv);

			paramSet.Add(availablePorts.Initialize(PortProviderString+AvailablePortsString));

			paramSet.Add(installedTransceivers.Initialize(EKText.TransceiverInstallationMgrString +"/"+ EKText.InstalledTransceiversString));
			paramSet.Add(transceiverSensorSource.Initialize(EKText.TransceiverMgrString + "/" + EKText.TransceiverMotionSensorSourceString));

			paramSet.Add(motionProtocol);
			paramSet.Add(motionPort);

			paramSet.Add(stabilisationConfig.Initialize(EKText.SensorDataSubscriptionManagerString + "/" + EKText.StabilisationString));

			paramSet.Add(operationMode.Initialize(EKText.SounderOperationControlString + "/" + EKText.OperationModeString));
			paramSet.Add(motionRxCharTimeout);						
			paramSet.Add(availableSensors.Initialize(EKText.SensorIOControlString + "/" + "AvailableSensors"));

			installedTransceivers.ValueChangeEvent += new ValueChangeEventHandler(this.InstalledTransceiversChanged);
			transceiverSensorSource.ValueChangeEvent += new ValueChangeEventHandler(this.transceiverSensorSourceChanged);
			motionPort.ValueChangeEvent += new ValueChangeEventHandler(this.MotionPortChanged);
			motionProtocol.ValueChangeEvent += new ValueChangeEventHandler(this.MotionProtocolChanged);
			stabilisationConfig.ValueChangeEvent += new ValueChangeEventHandler(this.StabilisationConfigChanged);
			operationMode.ValueChangeEvent += new ValueChangeEventHandler(this.OperationModeChanged);
			availablePorts.ValueChangeEvent += new ValueChangeEventHandler(this.AvailablePortsChanged);
			availableSensors.ValueChangeEvent += new ValueChangeEventHandler(this.AvailableSensorsChanged);

			// Keeps Apply enabled exactly while the set reports pending changes.
			paramSet.StateChanged += new StateChangeEventHandler(this.ParameterSetStateChanged);

            paramSet.Subscribe(this.serverApplicationPrefix);
		}

        /// <summary>
        /// StateChanged is detached before Terminate; of the value handlers only motionPort's and
        /// motionProtocol's are removed here. The two dynamic sets are terminated only if their
        /// lists ever arrived.
        /// </summary>
        private void TerminateParameters()
		{
			paramSet.StateChanged -= new StateChangeEventHandler(this.ParameterSetStateChanged);

            paramSet.Terminate();
			motionPort.ValueChangeEvent -= new ValueChangeEventHandler(this.MotionPortChanged);
			motionProtocol.ValueChangeEvent -= new ValueChangeEventHandler(this.MotionProtocolChanged);
			if(paramSetPortProtocols!=null)
			{
				paramSetPortProtocols.Terminate();
			}
			
			if(paramSetSensorPorts!=null)
			{
				paramSetSensorPorts.Terminate();
			}

		}
		#endregion

		/// <summary>
		/// helpManager is kept, so Help still works until the form is gone.
		/// </summary>
		private void ReleaseServices()
		{
			integrator = null;
			ParameterServer = null;
			stateStorage = null;
		}

		#region Actions
		/// <summary>
		/// portType is the first three characters: "GPT_Transceiver1" gives "GPT" and "None" gives
		/// "Non", both accepted without a protocol. "Serial1" with no protocol, or no port at all
		/// (portType ""), shows the message and returns false.
		/// </summary>
		private bool ReadyForApply()
		{
			string portString = (comboBoxMotionPort.SelectedItem != null) ? comboBoxMotionPort.SelectedItem.ToString() : "";
			string portType = (portString.Length >= 3) ? portString.Substring(0, 3) : portString;

			if (-1 == comboBoxMotionPort.SelectedIndex || -1 == comboBoxMotionProtocol.SelectedIndex)
			{
				if ((portType != "GPT") && (portType != "WBT") && (portType != "Non")) {
					MessageBox.Show("Both protocol and port must be selected");
					return false;
				}
			}
			return true;
		}

		// Called when Accepting entered data
		private void SetChanges()
		{
			// Relies on ReadyForApply having rejected an empty port selection; a name shorter than
			// three characters would throw here and be swallowed by buttonApply_Click.
			string portString = comboBoxMotionPort.SelectedItem.ToString();
			string portType = portString.Substring(0, 3);
			// A transceiver supplies motion itself, so its name becomes the source, stabilisation
			// points at the GPT transceiver, and any pending motionPort change is discarded.
			if ("GPT" == portType || "WBT" == portType)
			{
				transceiverSensorSource.SetValue(portString);
				stabilisationConfig.SetValue(EKText.GPT_TransceiverString);
				motionPort.RejectChanges();
			} else {
				if (("Lan" == portType) || ("Ser" == portType))
				{
					// Called only if port is not None.
					transceiverSensorSource.SetValue("");
					// For "Serial1" the timeout node becomes PortProviderString +
					// "Serial1/RxCharTimeout" and is set to "0".
					motionRxCharTimeout.Path = PortProviderString + portString + "/"+RxCharTimeoutString;
					motionRxCharTimeout.SetValue("0");
					motionRxCharTimeout.SetChanged();
					motionProtocol.Path = PortProviderString + portString + "/"+ProtocolString;
					// Protocol
					string protocolString = protocolMap.GetProtocolName(comboBoxMotionProtocol.SelectedIndex);
					motionProtocol.SetValue(protocolString);
					motionProtocol.SetChanged();

					// Reset SensorIOControl/SensorProvider/MotionBinary/PortNo and SensorIOControl/SensorProvider/MotionAscii/PortNo if "None'
					string curPort = motionPort.GetValue();
					// Before the path moves to the new sensor node, the old node's port is set to
					// "None" and committed at once, so switching between ascii and binary does not
					// leave the old sensor holding the port.
					if ((null != curPort) && (curPort.Length > 0) && (curPort!="None"))
					{
						motionPort.SetValue("None");
						motionPort.SetChanged();
						motionPort.AcceptChanges();
					}

					// EM1000 and EM3000 feed the binary sensor and Ascii feeds the ascii sensor.
					if ((ProtocolEM1000 == protocolString) || (ProtocolEM3000 == protocolString))
					{
						MotionSensorString = MotionBinarySensor;
					} else if (ProtocolAscii == protocolString) {
						MotionSensorString = MotionAsciiSensor;
					}
					// E.g. EM3000 on "Lan1" writes "Lan1" to SensorPath + MotionBinaryString +
					// "/PortNo".
					motionPort.Path = SensorPath + MotionSensorString + "/" + SensorPortNoString;
					motionPort.SetValue(portString);
					motionPort.SetChanged();
					stabilisationConfig.SetValue(MotionSensorString);
				} else // None
				{
					// Both motion sensor nodes get the selected "None" value, each committed
					// before the path moves on; the path is then restored to the current sensor
					// node.
					transceiverSensorSource.SetValue("");
					stabilisationConfig.SetValue("None");
					motionPort.Path = SensorPath+EKText.MotionBinaryString+"/"+SensorPortNoString;
					motionPort.SetValue(portString);
					motionPort.SetChanged();
					motionPort.AcceptChanges();
					motionPort.Path = SensorPath+EKText.MotionAsciiString+"/"+SensorPortNoString;
					motionPort.SetChanged();
					motionPort.AcceptChanges();
					motionPort.Path = SensorPath + MotionSensorString + "/" + SensorPortNoString;
					// paramSetSensorPorts is built by AvailableSensorsChanged; before that there
					// is nothing to reset. Every entry in it must be a SensorPortParameter.
					if(paramSetSensorPorts != null)
					foreach(SensorPortParameter sensorPortParameter in paramSetSensorPorts.Parameters)
					{
						// Only the two motion sensors are cleared; other sensors keep their ports.
						if(sensorPortParameter.sensor == EKText.MotionBinaryString || sensorPortParameter.sensor == EKText.MotionAsciiString)
							sensorPortParameter.SetValue("None");
					}
				}
			} // end else
		}

		/// <summary>
		/// Recomputes bReplay. Replay disables setup; a port above index 0 enables it, except GPT
		/// or WBT, which need OM_NORMAL; index 0 or no selection leaves it as it was. The protocol
		/// box is disabled for a transceiver or replay but never re-enabled here.
		/// </summary>
		private void UpdateControlState()
		{
			// Allow / Disable controls if the Replay data port has been selected. 
			// Can not set/change if Replay port is selected.
			// 
			bReplay = ((operationMode.GetValue() & (long) OperationModes.OM_REPLAY) != 0);
			if (bReplay)
			{
				buttonMotionSetup.Enabled = false;
			} else {
				// Setup:
				if (comboBoxMotionPort.SelectedIndex > 0) {
					string portString = comboBoxMotionPort.SelectedItem.ToString();
					string portType = portString.Substring(0, 3);

					if (("GPT" == portType) || ("WBT" == portType)) {
						// Should only be visible if running, and Stepper port is selected.
						bool bIsRunning = ((operationMode.GetValue() & (long) OperationModes.OM_NORMAL) != 0);
						if (bIsRunning) {
							buttonMotionSetup.Enabled = true;
						} else {
							buttonMotionSetup.Enabled = false;
						}
					} else {
						buttonMotionSetup.Enabled = true;
					}
				}
			}

			// Do not allow to change sensor or port while in replay mode.
			comboBoxMotionPort.Enabled = ! bReplay;
			if (TransceiverPortSelected || bReplay)
			{
				ProtocolBoxEnable(false);
			}
		}

		/// <summary>
		/// Returns true when the port has no protocol entry, its protocol is "None" or already
		/// matches. Otherwise sensors whose PortNo equals the port are joined, e.g. "A,B"; with
		/// none it returns true, else the user is asked and OK moves each listed sensor to "None".
		/// paramSetPortProtocols must already be built by AvailablePortsChanged.
		/// </summary>
		private bool isPortChangeOK(string port, string protocol)
		{
			foreach(SerialPortProtocolParameter spp in paramSetPortProtocols.Parameters)
			{
				if(spp.serialPort == port)
				{
					if("None" == spp.GetValue())
						return true;

					if(spp.GetValue()==protocol)
						return true;

					// Port is used by other sensors and requires change in their port.
					string sensors = null;
					if(paramSetSensorPorts != null)
					foreach(SensorPortParameter sp in paramSetSensorPorts.Parameters)
					{
						if(sp.GetValue()==port)
						{
							if(sensors==null)
								sensors=sp.sensor;
							else
							{
								sensors +=",";
								sensors +=sp.sensor;
							}
						}
					}

					if(sensors==null)
						return true;

					string msg = port+" is already used by the following sensor(s):\r\n\r\n" + sensors + "\r\n\r\n";
					msg += "Continue will release the port from the conflicting sensors(s)";
					DialogResult result = MessageBox.Show(this, msg,"Port protocol conflict",System.Windows.Forms.MessageBoxButtons.OKCancel,System.Windows.Forms.MessageBoxIcon.Exclamation);
					if(DialogResult.OK == result)
					{
						// Splitting on commas assumes sensor names contain none.
						string[] sensorArray = sensors.Split(new char[]{','});
						foreach(string sensor in sensorArray)
						{
							string path = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + sensor + "/" + SensorPortNoString;
							// Written through the main set, so the release is committed with the
							// next paramSet.AcceptChanges.
							paramSet.SetStr(path, "None");
						}
						return true;
					}
					else
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Called after every selection change; OK stays disabled while no port is selected. Index
		/// 0 is the first item in the port list, ahead of the appended ports.
		/// </summary>
		private void CheckOKStatus()
		{
			// Index 0 needs no protocol, and a transceiver (TransceiverPortSelected) needs none either.
			if(comboBoxMotionPort.SelectedIndex==0)
				OK.Enabled=true;
			else if(-1!=comboBoxMotionPort.SelectedIndex && -1!=comboBoxMotionProtocol.SelectedIndex)
			OK.Enabled=true;
			else if(-1!=comboBoxMotionPort.SelectedIndex && TransceiverPortSelected) // Stepper does not need protocol.
				OK.Enabled=true;
			else
				OK.Enabled=false;
		}
		#endregion

		#region Persistence
		// IPersistState Pull persistence method.
		//
		public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
		{
			try
			{
				// The context is kept so the Closing handler saves back to the same storage.
				stateStorage = pUnkStateContext as IStructuredParameterStorage2;
				ParamStg storage = new ParamStg(pUnkStateContext);

				// Only the position is restored; the current size is kept although SaveState also
				// stores Height and Width.
				int top   = storage.GetLongValue("Top", Bounds.Top);
				int left  = storage.GetLongValue("Left", Bounds.Left);
				int height = this.Bounds.Height;
				int width  = this.Bounds.Width;
				this.SetBounds(left, top, width, height);
			}
			catch (Exception)
			{
			}
		}

		public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
		{
			try
			{
				stateStorage = pUnkStateContext as IStructuredParameterStorage2;
				ParamStg storage = new ParamStg(pUnkStateContext);
				storage.SetLongValue("Top", Bounds.Top);
				storage.SetLongValue("Left", Bounds.Left);
				storage.SetLongValue("Height", Bounds.Height);
				storage.SetLongValue("Width", Bounds.Width);
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Event functions
		/// <summary>
		/// Runs inside ShowDialog, so position is saved and services released before Activate calls
		/// TerminateParameters.
		/// </summary>
		private void MotionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(stateStorage != null)
				this.SaveState(stateStorage, false, null);
			ReleaseServices();
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			if (helpManager != null)
			{
				// Does nothing when no help manager was located.
				helpManager.ShowHelp(this, "ek6_para_motion.html");
			}
		}

		/// <summary>
		/// Exceptions are swallowed, so a failed apply leaves the dialog open without a message.
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(ReadyForApply())
				{
					// Check if the current port stored in the database different from the new one selected by the user
					bool portChanged = motionPort.GetValue() == comboBoxMotionPort.SelectedItem.ToString() ? false : true;

					SetChanges();

					// non operational mode and there is no motion port in the database
					if (motionPort.GetValue() == null)
					{
						motionPort.RejectChanges();
						paramSet.AcceptChanges(); // there can be changes in the set despite the rejects above.

						buttonApply.Enabled = paramSet.HasChanges();
					}
					// the new motion port is there different from the one stored in the DB
					// and it is not None
					else if (portChanged && motionPort.GetValue().CompareTo("None") != 0)
					{
						if(isPortChangeOK(motionPort.GetValue(),motionProtocol.GetValue()))
						{
							paramSet.AcceptChanges();
							buttonApply.Enabled = paramSet.HasChanges();
						}
						else
						{
							motionPort.RejectChanges();
							motionPort.PollValue();
						}
					}
					else
					{
						// Port "None" or unchanged: commit everything as is.
						paramSet.AcceptChanges();
						buttonApply.Enabled = paramSet.HasChanges();
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			buttonApply_Click(sender, e);
			// The dialog closes with OK whatever the apply step did, including when ReadyForApply
			// showed its message.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void buttonMotionSetup_Click(object sender, System.EventArgs e)
		{
			// The combo's Text is the selected port name, whose prefix PortSetupForm uses to
			// choose the dialog.
			PortSetupForm(comboBoxMotionPort.Text);
		}

		private void comboBoxMotionProtocol_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Initialize the combo boxes once, the first time they get a valid value
			if (motionProtocolInitialized)
			{
				// Only marks the proxy changed; the selected protocol is written by SetChanges.
				motionProtocol.SetChanged();
				buttonApply.Enabled = true;
			} else {
				motionProtocolInitialized = true;
			}
			CheckOKStatus();
		}

		private void comboBoxMotionPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (comboBoxMotionPort.SelectedItem == null)
			{
				CheckOKStatus();
				return;
			}
			// Initialize the combo boxes once, the first time they get a valid value			
			string portString = comboBoxMotionPort.SelectedItem.ToString();
			// Selection changes made by MotionPortChanged also land here, so after the first one a
			// server update also marks motionPort changed and enables Apply.
			if (motionPortInitialized)
			{
				motionPort.SetChanged();
				buttonApply.Enabled = true;
			} else {
				motionPortInitialized = true;
			}

			TransceiverPortSelected = false;
			if ("GPT" == portString.Substring(0, 3) || ("WBT" == portString.Substring(0, 3)))
			{
				// Should not be changed while in replay mode.
				if(! bReplay) {
					TransceiverPortSelected = true;
					ProtocolBoxEnable(false);
					motionProtocol.RejectChanges();
					motionPort.RejectChanges();
				}
				bool bIsRunning = ((operationMode.GetValue() & (long) OperationModes.OM_NORMAL) != 0);
				if (bIsRunning) {
					buttonMotionSetup.Enabled = true;
				} else {
					buttonMotionSetup.Enabled = false;
				}
			} else  if ("None" == portString) {
				if(! bReplay) {  // Should not be changed while in replay mode.
					ProtocolBoxEnable(false);
					buttonMotionSetup.Enabled = false;
					motionProtocol.RejectChanges();
				}
			} else {
				if(! bReplay) {  // Should not be changed while in replay mode.
					ProtocolBoxEnable(true);
					buttonMotionSetup.Enabled = true;
					if (-1 == comboBoxMotionProtocol.SelectedIndex)
					{
						// ProtocolBoxEnable just cleared the list, so SelectedIndex is always -1
						// here and each serial or LAN pick defaults to EM3000 until the server
						// value or the user changes it.
						comboBoxMotionProtocol.SelectedIndex = comboBoxMotionProtocol.FindStringExact(protocolMap.GetDisplayName(ProtocolEM3000));
					}
				}
			}		
			CheckOKStatus();
		}
		#endregion

		#region Handle update messages
		/// <summary>
		/// Names containing "eplay" are not listed, but every name gets a protocol proxy. Items are
		/// appended to the combo, not replaced; the protocol set is rebuilt, with the old one
		/// terminated first, and polled with the current prefix.
		/// </summary>
		public void AvailablePortsChanged(object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(AvailablePortsChanged), new object [] {sender, args});
			}
			else
			{
				availablePortsList = args.parameterValue.ToString().Split(new Char [] {','});
				if (availablePortsList != null)
				{
					foreach ( string portName in availablePortsList )
					{
						if(! portName.Contains("eplay")) // Remove EM1000hw_ReplayPort2 from list. Not to be used here.
							comboBoxMotionPort.Items.Add(portName);
					}
				}

				if((availablePortsList!=null) && (availablePortsList.Length>0))
				{
					if(paramSetPortProtocols == null)
					{
						paramSetPortProtocols = new ParameterProxySet(ParameterServer);
					} else {
						paramSetPortProtocols.Terminate();
						paramSetPortProtocols = null; 
						paramSetPortProtocols = new ParameterProxySet(ParameterServer); 
					} // endif
					foreach(string s in availablePortsList)
					{
						SerialPortProtocolParameter spp = new SerialPortProtocolParameter();
						spp.serialPort = s;
						paramSetPortProtocols.Add(spp.Initialize(EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + s + "/" + ProtocolString));
					}
					paramSetPortProtocols.ParameterChanged +=new ParameterChangeEventHandler(this.SerialPortProtocolChanged);
					paramSetPortProtocols.PollValues(serverApplicationPrefix);
				}
			}
		}

		/// <summary>
		/// Rebuilds the per-sensor PortNo set from the comma-separated list, terminating the old
		/// set first; isPortChangeOK and SetChanges read it.
		/// </summary>
		public void AvailableSensorsChanged(object sender, ValueChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(AvailableSensorsChanged), new object [] {sender, args});
			}
			else
			{
				string[] availableSensorsList = args.parameterValue.ToString().Split(new Char [] {','});

				if((availableSensorsList!=null) && (availableSensorsList.Length>0))
				{
					if(paramSetSensorPorts == null)
					{
						paramSetSensorPorts = new ParameterProxySet(ParameterServer);
					} else {
						paramSetSensorPorts.Terminate();
						paramSetSensorPorts = null; 
						paramSetSensorPorts = new ParameterProxySet(ParameterServer); 
					} // endif
					foreach(string s in availableSensorsList)
					{
						SensorPortParameter spp = new SensorPortParameter();
						spp.sensor = s;
						paramSetSensorPorts.Add(spp.Initialize(EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + s + "/" + SensorPortNoString));
					}
				
					paramSetSensorPorts.ParameterChanged +=new ParameterChangeEventHandler(this.SensorPortsChanged);
					paramSetSensorPorts.PollValues(serverApplicationPrefix);
				}
			}
		}

		/// <summary>
		/// Pull-type and null updates are ignored. A value not in the list gives index -1, clearing
		/// the selection, and marks the combo initialized so the next user pick counts as a change.
		/// The port's protocol is then polled, e.g. PortProviderString + "Serial1/Protocol" for
		/// "Serial1".
		/// </summary>
		public void MotionPortChanged(object sender, ValueChangeEventArgs args)
		{
			if (ChangeType.pull == args.changeType)return;
			if (null == args.parameterValue) return;
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(MotionPortChanged), new object [] {sender, args});
			}
			else
			{
				int index = comboBoxMotionPort.FindStringExact(args.parameterValue.ToString());
				comboBoxMotionPort.SelectedIndex = index;
				if (-1 == index)
				{ //added on data base i.e. The new port not in list
					motionPortInitialized = true;
				}
				buttonMotionSetup.Enabled = (comboBoxMotionPort.SelectedIndex > 0);
				motionProtocol.PollValue(PortProviderString + args.parameterValue.ToString() + "/" + ProtocolString);
			}
		}

		/// <summary>
		/// Maps the server protocol name to its display name and selects it; an unknown name clears
		/// the selection and marks the combo initialized.
		/// </summary>
		public void MotionProtocolChanged(object sender, ValueChangeEventArgs args)
		{
			if (ChangeType.pull == args.changeType) return;
			if (null == args.parameterValue) return;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(MotionProtocolChanged), new object [] {sender, args});
			}
			else
			{
				int index = comboBoxMotionProtocol.FindStringExact(protocolMap.GetDisplayName(args.parameterValue.ToString()));
				comboBoxMotionProtocol.SelectedIndex = index;
				if (-1 == index)
				{ //engine protocol not recognizable in list box
					motionProtocolInitialized = true;
				}
			}

		}

		/// <summary>
		/// Both set handlers only marshal to the UI thread and call IsValid; the values are read
		/// later by isPortChangeOK and SetChanges.
		/// </summary>
		public void SerialPortProtocolChanged(object sender, ParameterChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ParameterChangeEventHandler(SerialPortProtocolChanged), new object [] {sender, args});
			}
			else
			{
				paramSetPortProtocols.IsValid();
			}
		}

		public void SensorPortsChanged(object sender, ParameterChangeEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ParameterChangeEventHandler(SensorPortsChanged), new object [] {sender, args});
			}
			else
			{
				paramSetSensorPorts.IsValid();
			}
		}

		// InstalledTransceivers
		public void InstalledTransceiversChanged(object sender, ValueChangeEventArgs args)
		{
			// Transceiver names are appended after the ports; picking one is recognised by its GPT
			// or WBT prefix.
			if (ChangeType.pull == args.changeType) return;
			if (null == args.parameterValue) return;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(InstalledTransceiversChanged), new object [] {sender, args});
			}
			else
			{
				string[] installedTransceiversList = args.parameterValue.ToString().Split(new Char [] {','});
				
				foreach ( string transceiverName in installedTransceiversList )
				{
					comboBoxMotionPort.Items.Add(transceiverName);		
				}
			} // end else
		}

		// Called when Stepper GPT_TransceiverXX is changed? Not used.
		public void transceiverSensorSourceChanged(object sender, ValueChangeEventArgs args)
		{
			if (ChangeType.pull == args.changeType) return;
			// Not Used
		}
		/// <summary>
		/// Resets the protocol box and setup button, then acts on the value: a motion sensor name
		/// re-enables them outside replay and polls that sensor's PortNo so MotionPortChanged
		/// selects the port, "GPT_Transceiver" selects the stored transceiver, and anything else
		/// selects "None".
		/// </summary>
		public void StabilisationConfigChanged(object sender, ValueChangeEventArgs args)
		{
			if (ChangeType.pull == args.changeType) return;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(StabilisationConfigChanged), new object [] {sender, args});
			}
			else
			{
				ProtocolBoxEnable(false);
				buttonMotionSetup.Enabled = false;
				string mySelect = args.parameterValue.ToString();
				if ((EKText.MotionBinaryString == mySelect) || (EKText.MotionAsciiString == mySelect))
				{
					if (! bReplay) {
						ProtocolBoxEnable(true);
						buttonMotionSetup.Enabled = true;
					} 
					// May be already set by SensorPortsChanged, but does not hurt to update again.
					motionPort.PollValue(SensorPath + mySelect + "/" + SensorPortNoString);
				}
				//  If "GPT_Transceiver" binary set, then update boxes with the transceiver setting. 
				//
				else if ("GPT_Transceiver" == mySelect)
				{
					int index = comboBoxMotionPort.FindStringExact(transceiverSensorSource.GetValue());
					comboBoxMotionPort.SelectedIndex = index;
				}
				else
				{ //cannot figure out params
					int index = comboBoxMotionPort.FindStringExact("None");
					comboBoxMotionPort.SelectedIndex = index;
				}
			} // end else
		}
		#endregion

		#region Handle server state

		/// <summary>
		/// Keeps Apply in step with pending changes in the main set.
		/// </summary>
		private void ParameterSetStateChanged(object sender, System.EventArgs e)
		{
			buttonApply.Enabled =  paramSet.HasChanges();
		}

		/// <summary>
		/// Mode changes update bReplay and the control states on the UI thread.
		/// </summary>
		public void OperationModeChanged(object sender, ValueChangeEventArgs args)
		{
			if (ChangeType.pull == args.changeType) return;

			if (this.InvokeRequired)
			{
				this.BeginInvoke(new ValueChangeEventHandler(OperationModeChanged), new object [] {sender, args});
			
			}
			else
			{
				UpdateControlState();
			}
		}
		#endregion
	}
}

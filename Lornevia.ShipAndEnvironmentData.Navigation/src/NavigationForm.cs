/*
 * Edits which port and NMEA sentence feed the own-ship position, speed, heading and
 * vessel-distance inputs, through parameter proxies bound to a parameter server. It is a
 * COM-visible dialog. Initialize locates the services and builds the proxy sets. Activate restores
 * the window position, shows the dialog modally and tears the proxies down once it closes. Server
 * value changes arrive through ValueChangeEvent handlers, which re-post themselves with
 * BeginInvoke when off the UI thread. These handlers update the combo selections and then call
 * UpdateControlState, which derives every enable flag from the selections, the replay bit and
 * currentDistanceSourceMode. User edits go into the proxies through SetValue. Apply (and OK)
 * validates the input, resolves port protocol conflicts through the per-port and per-sensor sets,
 * and commits with paramSet.AcceptChanges.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.SensorIoManagement.PortSetup;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.ShipAndEnvironmentData.Navigation
{
	/// <summary>
	/// Summary description for NavigationForm.
	/// </summary>
	[System.Runtime.InteropServices.Guid("5F24B91A-F5A4-4b34-8546-E98448F64067")]
	[System.Runtime.InteropServices.ProgId("Lornevia.Installation.NavigationForm")]
	[System.Runtime.InteropServices.ComVisible(true)]
   public class NavigationForm : System.Windows.Forms.Form, IDataSourceObserver, IFormControl, IPersistState
	{
		private System.ComponentModel.Container components;

		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.Button Cancel;

		private IComponentIntegrator integrator;
      private IParameterServer ParameterServer;
      private IStructuredParameterStorage2 stateStorage;
      private IHelpMgr helpManager;
      private IOwnShipSensorInfo sensorInfo;
      /// <summary>
      /// Data source name passed to Subscribe, PollValue(s) and the port setup dialogs.
      /// NotifyActiveSourceChanged replaces it, but only calls made afterwards use the new value.
      /// </summary>
      private string serverApplicationPrefix = "Local";

      #region Definitions 
      /// <summary>
      /// Sensor node names under the sensor provider path. The apply loop matches
      /// SensorPortParameter.sensor against these, while InitializeParameters spells the same names
      /// as literals, so the two must be changed together.
      /// </summary>
      private const string DistanceSensorString = "DistanceLog";
      private const string SpeedSensorString = "SpeedLog";
      private const string PositionSensorString = "GPS";
      /// <summary>
      /// Leaf name of each sensor's port parameter; isPortChangeOK and AvailableSensorsChanged
      /// append it to build the per-sensor path.
      /// </summary>
      private const string SensorPortNoString = "PortNo";
      /// <summary>
      /// Leaf name of each port's protocol parameter under the port provider path.
      /// </summary>
      private const string ProtocolString = "Protocol";
      private const string TalkerIDString = "PreferedTalkerID";
      private const string HeadingSensorString = "Gyro";

      private readonly string VesselDistanceString = OwnShipParam.VesselDistanceString;
      private const string PositionSourceString = "PositionSource";
      private const string PositionPortString = "PositionPort";
      private const string HeadingSourceString = "HeadingSource";
      private const string HeadingPortString = "HeadingPort";
      /// <summary>
      /// Serves three roles: the distance-source value written for Speed mode, the text of
      /// distance-source combo item 1, and the value DistanceSourceOwnshipChanged compares incoming
      /// strings against.
      /// </summary>
      private const string SpeedString = "Speed";
      private const string SpeedSourceString = "SpeedSource";
      private const string SpeedPortString = "SpeedPort";
      private readonly string VesselDistanceSourceString = OwnShipParam.VesselDistanceSourceString;
      /// <summary>
      /// Leaf name of the comma-separated list of ports published by the port provider.
      /// </summary>
      private const string AvailablePortsString = "AvailablePorts";
      private readonly string VesselDistancePortString = OwnShipParam.VesselDistancePortString;
      #endregion 

      /// <summary>
      /// Main subscribed set; Apply commits every proxy added to it with AcceptChanges.
      /// </summary>
      private ParameterProxySet        paramSet;
      /// <summary>
      /// One SerialPortProtocolParameter per available port. It is rebuilt whenever the port list
      /// changes and is null until a non-empty list arrives.
      /// </summary>
      private ParameterProxySet        paramSetPortProtocols;
      /// <summary>
      /// One SensorPortParameter per available sensor. It is rebuilt on each sensor list and is
      /// null until one arrives.
      /// </summary>
      private ParameterProxySet        paramSetSensorPorts;

      // Some distance parameters
      private GUIDoubleParameter distance = new GUIDoubleParameter();
      /// <summary>
      /// Sentence selection for the vessel-distance datagram, bound to
      /// comboBoxVesselDistanceProtocol.
      /// </summary>
      private GUIStringParameter distanceSentenceOwnship = new GUIStringParameter();    
      /// <summary>
      /// Port used when distance comes from a datagram. It is written by the port combo and only
      /// applied to the combo in Datagram mode.
      /// </summary>
      private StringParameterProxy distancePort = new StringParameterProxy();
      /// <summary>
      /// Server string naming the distance source; DistanceSourceOwnshipChanged maps it onto
      /// currentDistanceSourceMode.
      /// </summary>
      private StringParameterProxy distanceSourceOwnship = new StringParameterProxy();
      /// <summary>
      /// Port used when distance comes from hardware pulses. It may hold a transceiver name as well
      /// as a serial port.
      /// </summary>
      private StringParameterProxy distancePortOwnship = new StringParameterProxy();

      // Some position parameters
      private GUIStringParameter positionSentenceOwnship = new GUIStringParameter();
      private StringParameterProxy positionPort = new GUIStringParameter();

      // Some speed parameters
      private GUIDoubleParameter speed = new GUIDoubleParameter();
      private GUIStringParameter speedSentenceOwnship = new GUIStringParameter();
      private StringParameterProxy speedPort = new StringParameterProxy();

      /// <summary>
      /// Comma-separated port list; its handler refills the port combos and rebuilds
      /// paramSetPortProtocols.
      /// </summary>
      private StringParameterProxy availablePorts = new StringParameterProxy();
      private StringParameterProxy installedTransceivers = new StringParameterProxy();

      /// <summary>
      /// Bit flags read with a mask. Only the OM_REPLAY bit is tested, and it hides replay ports
      /// and the hardware distance option.
      /// </summary>
      private IntParameterProxy operationMode = new IntParameterProxy();

      private StringParameterProxy availableSensors = new StringParameterProxy();

      /// <summary>
      /// Bound to checkBoxManualSpeed. A value above zero enables the speed box, and Apply copies a
      /// value of exactly 1 into sensorInfo.
      /// </summary>
      private GUIIntParameter manualSpeed = new GUIIntParameter();

      // Heading parameters
      private GUIStringParameter headingSentenceOwnship = new GUIStringParameter();
      private StringParameterProxy headingPort = new GUIStringParameter();

      // Talker ID
      private GUIStringParameter positionTalkerID = new GUIStringParameter();
      private GUIStringParameter headingTalkerID = new GUIStringParameter();

		/// <summary>
		/// Default application name, overwritten from the global configuration in Initialize.
		/// InitializeParameters compares it against two names to decide whether to track installed
		/// transceivers.
		/// </summary>
		private string applicationName = "ER60";

      /// <summary>
      /// The numeric values double as item indexes in comboBoxDistanceSource.
      /// PopulateDistanceSource and the selection switch rely on None=0, Speed=1, Datagram=2 and
      /// Hardware=3 staying in that order.
      /// </summary>
      private enum DistanceSourceMode : int
      {
         None = 0,
         Speed = 1,
         Datagram = 2,
         Hardware = 3
      }
      private System.Windows.Forms.Label label3;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.Button buttonApply;

      /// <summary>
      /// Starts at None (0) until a server value or a user choice sets it. Every enable decision
      /// for the distance tab and the port list contents depend on it.
      /// </summary>
      private DistanceSourceMode currentDistanceSourceMode;

      /// <summary>
      /// Results of splitting the comma-separated server values. They stay null until the first
      /// value arrives, so PopulateDistancePort null-checks both.
      /// </summary>
      private string[] availablePortsList;
      private string[] installedTransceiversList;

      /// <summary>
      /// Proxy that remembers which port it describes, so isPortChangeOK can find a port's protocol
      /// by name.
      /// </summary>
      private class SerialPortProtocolParameter : StringParameterProxy
      {
         public string serialPort;
      }

      /// <summary>
      /// Proxy that remembers which sensor it belongs to. The sensor name comes from a comma split,
      /// so it never contains a comma, which is what lets isPortChangeOK join and re-split names
      /// safely.
      /// </summary>
      private class SensorPortParameter : StringParameterProxy
      {
         public string sensor;
      }

      private System.Windows.Forms.TabControl tabVesselDistance;
      private System.Windows.Forms.ComboBox comboBoxVesselDistancePort;
      private System.Windows.Forms.Label labelVesselDistancePort;
      private System.Windows.Forms.Label labelVesselDistance;
      private System.Windows.Forms.NumericUpDown numericUpDownVesselDistance;
      private System.Windows.Forms.TabPage tabPageVesselDistance;
      private System.Windows.Forms.TabPage tabPagePosition;
      private System.Windows.Forms.TabPage tabPageSpeed;
      private System.Windows.Forms.Label labelPositionProtocol;
      private System.Windows.Forms.ComboBox comboBoxPositionPort;
      private System.Windows.Forms.ComboBox comboBoxSpeedPort;
      private System.Windows.Forms.Label labelSpeedPort;
      private System.Windows.Forms.Label labelSpeedProtocol;
      private System.Windows.Forms.Label labelVesselDistanceProtocol;
      private System.Windows.Forms.ComboBox comboBoxVesselDistanceProtocol;
      private System.Windows.Forms.Label labelPositionPort;
      private System.Windows.Forms.Button buttonSpeedSetup;
      private System.Windows.Forms.Button buttonPositionSetup;
      private System.Windows.Forms.Button buttonVesselDistanceSetup;
      private System.Windows.Forms.ComboBox comboBoxPositionProtocol;
      private System.Windows.Forms.ComboBox comboBoxSpeedProtocol;
      private System.Windows.Forms.Button buttonHelp;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.TextBox textBoxTalkerIDPosition;
      private System.Windows.Forms.TextBox textBoxTalkerIDSpeed;
      private System.Windows.Forms.NumericUpDown numericUpDownSpeed;
      private System.Windows.Forms.ComboBox comboBoxDistanceSource;
      private System.Windows.Forms.CheckBox checkBoxManualSpeed;
      private System.Windows.Forms.TabPage tabPageHeading;
      private System.Windows.Forms.Label label5;
      private System.Windows.Forms.Label label6;
      private System.Windows.Forms.Label label7;
      private System.Windows.Forms.TextBox textBoxHeadingTalker;
      private System.Windows.Forms.ComboBox comboBoxHeadingPort;
      private System.Windows.Forms.ComboBox comboBoxHeadingSentence;
      private System.Windows.Forms.Button buttonHeadingSetup;

      // Constructor
      // -----------

      public NavigationForm()
		{
			// Sets the invariant culture on the whole calling thread, not just this form, so
			// number formatting and parsing there use '.' as the decimal separator.
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;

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
			// Releases designer components only on an explicit dispose, not from the finalizer
			// path.
			if( disposing && ( components != null ))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NavigationForm));
         this.OK = new System.Windows.Forms.Button();
         this.Cancel = new System.Windows.Forms.Button();
         this.buttonApply = new System.Windows.Forms.Button();
         this.tabVesselDistance = new System.Windows.Forms.TabControl();
         this.tabPagePosition = new System.Windows.Forms.TabPage();
         this.textBoxTalkerIDPosition = new System.Windows.Forms.TextBox();
         this.label1 = new System.Windows.Forms.Label();
         this.labelPositionProtocol = new System.Windows.Forms.Label();
         this.comboBoxPositionPort = new System.Windows.Forms.ComboBox();
         this.buttonPositionSetup = new System.Windows.Forms.Button();
         this.labelPositionPort = new System.Windows.Forms.Label();
         this.comboBoxPositionProtocol = new System.Windows.Forms.ComboBox();
         this.tabPageSpeed = new System.Windows.Forms.TabPage();
         this.checkBoxManualSpeed = new System.Windows.Forms.CheckBox();
         this.label3 = new System.Windows.Forms.Label();
         this.numericUpDownSpeed = new System.Windows.Forms.NumericUpDown();
         this.textBoxTalkerIDSpeed = new System.Windows.Forms.TextBox();
         this.label2 = new System.Windows.Forms.Label();
         this.comboBoxSpeedProtocol = new System.Windows.Forms.ComboBox();
         this.buttonSpeedSetup = new System.Windows.Forms.Button();
         this.labelSpeedProtocol = new System.Windows.Forms.Label();
         this.comboBoxSpeedPort = new System.Windows.Forms.ComboBox();
         this.labelSpeedPort = new System.Windows.Forms.Label();
         this.tabPageVesselDistance = new System.Windows.Forms.TabPage();
         this.comboBoxDistanceSource = new System.Windows.Forms.ComboBox();
         this.label4 = new System.Windows.Forms.Label();
         this.buttonVesselDistanceSetup = new System.Windows.Forms.Button();
         this.comboBoxVesselDistancePort = new System.Windows.Forms.ComboBox();
         this.labelVesselDistanceProtocol = new System.Windows.Forms.Label();
         this.comboBoxVesselDistanceProtocol = new System.Windows.Forms.ComboBox();
         this.labelVesselDistancePort = new System.Windows.Forms.Label();
         this.labelVesselDistance = new System.Windows.Forms.Label();
         this.numericUpDownVesselDistance = new System.Windows.Forms.NumericUpDown();
         this.tabPageHeading = new System.Windows.Forms.TabPage();
         this.textBoxHeadingTalker = new System.Windows.Forms.TextBox();
         this.label5 = new System.Windows.Forms.Label();
         this.label6 = new System.Windows.Forms.Label();
         this.comboBoxHeadingPort = new System.Windows.Forms.ComboBox();
         this.buttonHeadingSetup = new System.Windows.Forms.Button();
         this.label7 = new System.Windows.Forms.Label();
         this.comboBoxHeadingSentence = new System.Windows.Forms.ComboBox();
         this.buttonHelp = new System.Windows.Forms.Button();
         this.tabVesselDistance.SuspendLayout();
         this.tabPagePosition.SuspendLayout();
         this.tabPageSpeed.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpeed)).BeginInit();
         this.tabPageVesselDistance.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVesselDistance)).BeginInit();
         this.tabPageHeading.SuspendLayout();
         this.SuspendLayout();
         // 
         // OK
         // 
         resources.ApplyResources(this.OK, "OK");
         this.OK.Name = "OK";
         this.OK.Click += new System.EventHandler(this.OK_Click);
         // 
         // Cancel
         // 
         resources.ApplyResources(this.Cancel, "Cancel");
         this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.Cancel.Name = "Cancel";
         // 
         // buttonApply
         // 
         resources.ApplyResources(this.buttonApply, "buttonApply");
         this.buttonApply.Name = "buttonApply";
         this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
         // 
         // tabVesselDistance
         // 
         this.tabVesselDistance.Controls.Add(this.tabPagePosition);
         this.tabVesselDistance.Controls.Add(this.tabPageSpeed);
         this.tabVesselDistance.Controls.Add(this.tabPageVesselDistance);
         this.tabVesselDistance.Controls.Add(this.tabPageHeading);
         resources.ApplyResources(this.tabVesselDistance, "tabVesselDistance");
         this.tabVesselDistance.Name = "tabVesselDistance";
         this.tabVesselDistance.SelectedIndex = 0;
         // 
         // tabPagePosition
         // 
         this.tabPagePosition.Controls.Add(this.textBoxTalkerIDPosition);
         this.tabPagePosition.Controls.Add(this.label1);
         this.tabPagePosition.Controls.Add(this.labelPositionProtocol);
         this.tabPagePosition.Controls.Add(this.comboBoxPositionPort);
         this.tabPagePosition.Controls.Add(this.buttonPositionSetup);
         this.tabPagePosition.Controls.Add(this.labelPositionPort);
         this.tabPagePosition.Controls.Add(this.comboBoxPositionProtocol);
         resources.ApplyResources(this.tabPagePosition, "tabPagePosition");
         this.tabPagePosition.Name = "tabPagePosition";
         // 
         // textBoxTalkerIDPosition
         // 
         resources.ApplyResources(this.textBoxTalkerIDPosition, "textBoxTalkerIDPosition");
         this.textBoxTalkerIDPosition.Name = "textBoxTalkerIDPosition";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // labelPositionProtocol
         // 
         resources.ApplyResources(this.labelPositionProtocol, "labelPositionProtocol");
         this.labelPositionProtocol.Name = "labelPositionProtocol";
         // 
         // comboBoxPositionPort
         // 
         resources.ApplyResources(this.comboBoxPositionPort, "comboBoxPositionPort");
         this.comboBoxPositionPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxPositionPort.Items")});
         this.comboBoxPositionPort.Name = "comboBoxPositionPort";
         this.comboBoxPositionPort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxPositionPort_SelectionChangeCommitted);
         // 
         // buttonPositionSetup
         // 
         resources.ApplyResources(this.buttonPositionSetup, "buttonPositionSetup");
         this.buttonPositionSetup.Name = "buttonPositionSetup";
         this.buttonPositionSetup.Click += new System.EventHandler(this.buttonPositionSetup_Click);
         // 
         // labelPositionPort
         // 
         resources.ApplyResources(this.labelPositionPort, "labelPositionPort");
         this.labelPositionPort.Name = "labelPositionPort";
         // 
         // comboBoxPositionProtocol
         // 
         resources.ApplyResources(this.comboBoxPositionProtocol, "comboBoxPositionProtocol");
         this.comboBoxPositionProtocol.Items.AddRange(new object[] {
            resources.GetString("comboBoxPositionProtocol.Items"),
            resources.GetString("comboBoxPositionProtocol.Items1"),
            resources.GetString("comboBoxPositionProtocol.Items2"),
            resources.GetString("comboBoxPositionProtocol.Items3")});
         this.comboBoxPositionProtocol.Name = "comboBoxPositionProtocol";
         // 
         // tabPageSpeed
         // 
         this.tabPageSpeed.Controls.Add(this.checkBoxManualSpeed);
         this.tabPageSpeed.Controls.Add(this.label3);
         this.tabPageSpeed.Controls.Add(this.numericUpDownSpeed);
         this.tabPageSpeed.Controls.Add(this.textBoxTalkerIDSpeed);
         this.tabPageSpeed.Controls.Add(this.label2);
         this.tabPageSpeed.Controls.Add(this.comboBoxSpeedProtocol);
         this.tabPageSpeed.Controls.Add(this.buttonSpeedSetup);
         this.tabPageSpeed.Controls.Add(this.labelSpeedProtocol);
         this.tabPageSpeed.Controls.Add(this.comboBoxSpeedPort);
         this.tabPageSpeed.Controls.Add(this.labelSpeedPort);
         resources.ApplyResources(this.tabPageSpeed, "tabPageSpeed");
         this.tabPageSpeed.Name = "tabPageSpeed";
         // 
         // checkBoxManualSpeed
         // 
         resources.ApplyResources(this.checkBoxManualSpeed, "checkBoxManualSpeed");
         this.checkBoxManualSpeed.Name = "checkBoxManualSpeed";
         this.checkBoxManualSpeed.CheckedChanged += new System.EventHandler(this.checkBoxManualSpeed_CheckedChanged);
         // 
         // label3
         // 
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         // 
         // numericUpDownSpeed
         // 
         this.numericUpDownSpeed.DecimalPlaces = 2;
         this.numericUpDownSpeed.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
         resources.ApplyResources(this.numericUpDownSpeed, "numericUpDownSpeed");
         this.numericUpDownSpeed.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
         this.numericUpDownSpeed.Name = "numericUpDownSpeed";
         // 
         // textBoxTalkerIDSpeed
         // 
         this.textBoxTalkerIDSpeed.AcceptsReturn = true;
         resources.ApplyResources(this.textBoxTalkerIDSpeed, "textBoxTalkerIDSpeed");
         this.textBoxTalkerIDSpeed.Name = "textBoxTalkerIDSpeed";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // comboBoxSpeedProtocol
         // 
         resources.ApplyResources(this.comboBoxSpeedProtocol, "comboBoxSpeedProtocol");
         this.comboBoxSpeedProtocol.Items.AddRange(new object[] {
            resources.GetString("comboBoxSpeedProtocol.Items"),
            resources.GetString("comboBoxSpeedProtocol.Items1"),
            resources.GetString("comboBoxSpeedProtocol.Items2"),
            resources.GetString("comboBoxSpeedProtocol.Items3")});
         this.comboBoxSpeedProtocol.Name = "comboBoxSpeedProtocol";
         // 
         // buttonSpeedSetup
         // 
         resources.ApplyResources(this.buttonSpeedSetup, "buttonSpeedSetup");
         this.buttonSpeedSetup.Name = "buttonSpeedSetup";
         this.buttonSpeedSetup.Click += new System.EventHandler(this.buttonSpeedSetup_Click);
         // 
         // labelSpeedProtocol
         // 
         resources.ApplyResources(this.labelSpeedProtocol, "labelSpeedProtocol");
         this.labelSpeedProtocol.Name = "labelSpeedProtocol";
         // 
         // comboBoxSpeedPort
         // 
         resources.ApplyResources(this.comboBoxSpeedPort, "comboBoxSpeedPort");
         this.comboBoxSpeedPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxSpeedPort.Items")});
         this.comboBoxSpeedPort.Name = "comboBoxSpeedPort";
         this.comboBoxSpeedPort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxSpeedPort_SelectionChangeCommitted);
         // 
         // labelSpeedPort
         // 
         resources.ApplyResources(this.labelSpeedPort, "labelSpeedPort");
         this.labelSpeedPort.Name = "labelSpeedPort";
         // 
         // tabPageVesselDistance
         // 
         this.tabPageVesselDistance.Controls.Add(this.comboBoxDistanceSource);
         this.tabPageVesselDistance.Controls.Add(this.label4);
         this.tabPageVesselDistance.Controls.Add(this.buttonVesselDistanceSetup);
         this.tabPageVesselDistance.Controls.Add(this.comboBoxVesselDistancePort);
         this.tabPageVesselDistance.Controls.Add(this.labelVesselDistanceProtocol);
         this.tabPageVesselDistance.Controls.Add(this.comboBoxVesselDistanceProtocol);
         this.tabPageVesselDistance.Controls.Add(this.labelVesselDistancePort);
         this.tabPageVesselDistance.Controls.Add(this.labelVesselDistance);
         this.tabPageVesselDistance.Controls.Add(this.numericUpDownVesselDistance);
         resources.ApplyResources(this.tabPageVesselDistance, "tabPageVesselDistance");
         this.tabPageVesselDistance.Name = "tabPageVesselDistance";
         // 
         // comboBoxDistanceSource
         // 
         this.comboBoxDistanceSource.Items.AddRange(new object[] {
            resources.GetString("comboBoxDistanceSource.Items"),
            resources.GetString("comboBoxDistanceSource.Items1"),
            resources.GetString("comboBoxDistanceSource.Items2"),
            resources.GetString("comboBoxDistanceSource.Items3")});
         resources.ApplyResources(this.comboBoxDistanceSource, "comboBoxDistanceSource");
         this.comboBoxDistanceSource.Name = "comboBoxDistanceSource";
         this.comboBoxDistanceSource.SelectedIndexChanged += new System.EventHandler(this.comboBoxDistanceSource_SelectedIndexChanged);
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // buttonVesselDistanceSetup
         // 
         resources.ApplyResources(this.buttonVesselDistanceSetup, "buttonVesselDistanceSetup");
         this.buttonVesselDistanceSetup.Name = "buttonVesselDistanceSetup";
         this.buttonVesselDistanceSetup.Click += new System.EventHandler(this.buttonVesselDistanceSetup_Click);
         // 
         // comboBoxVesselDistancePort
         // 
         resources.ApplyResources(this.comboBoxVesselDistancePort, "comboBoxVesselDistancePort");
         this.comboBoxVesselDistancePort.Items.AddRange(new object[] {
            resources.GetString("comboBoxVesselDistancePort.Items")});
         this.comboBoxVesselDistancePort.Name = "comboBoxVesselDistancePort";
         this.comboBoxVesselDistancePort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxVesselDistancePort_SelectionChangeCommitted);
         // 
         // labelVesselDistanceProtocol
         // 
         resources.ApplyResources(this.labelVesselDistanceProtocol, "labelVesselDistanceProtocol");
         this.labelVesselDistanceProtocol.Name = "labelVesselDistanceProtocol";
         // 
         // comboBoxVesselDistanceProtocol
         // 
         resources.ApplyResources(this.comboBoxVesselDistanceProtocol, "comboBoxVesselDistanceProtocol");
         this.comboBoxVesselDistanceProtocol.Items.AddRange(new object[] {
            resources.GetString("comboBoxVesselDistanceProtocol.Items")});
         this.comboBoxVesselDistanceProtocol.Name = "comboBoxVesselDistanceProtocol";
         // 
         // labelVesselDistancePort
         // 
         resources.ApplyResources(this.labelVesselDistancePort, "labelVesselDistancePort");
         this.labelVesselDistancePort.Name = "labelVesselDistancePort";
         // 
         // labelVesselDistance
         // 
         resources.ApplyResources(this.labelVesselDistance, "labelVesselDistance");
         this.labelVesselDistance.Name = "labelVesselDistance";
         // 
         // numericUpDownVesselDistance
         // 
         this.numericUpDownVesselDistance.DecimalPlaces = 3;
         this.numericUpDownVesselDistance.Increment = new decimal(new int[] {
            5,
            0,
            0,
            196608});
         resources.ApplyResources(this.numericUpDownVesselDistance, "numericUpDownVesselDistance");
         this.numericUpDownVesselDistance.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
         this.numericUpDownVesselDistance.Name = "numericUpDownVesselDistance";
         // 
         // tabPageHeading
         // 
         this.tabPageHeading.Controls.Add(this.textBoxHeadingTalker);
         this.tabPageHeading.Controls.Add(this.label5);
         this.tabPageHeading.Controls.Add(this.label6);
         this.tabPageHeading.Controls.Add(this.comboBoxHeadingPort);
         this.tabPageHeading.Controls.Add(this.buttonHeadingSetup);
         this.tabPageHeading.Controls.Add(this.label7);
         this.tabPageHeading.Controls.Add(this.comboBoxHeadingSentence);
         resources.ApplyResources(this.tabPageHeading, "tabPageHeading");
         this.tabPageHeading.Name = "tabPageHeading";
         // 
         // textBoxHeadingTalker
         // 
         resources.ApplyResources(this.textBoxHeadingTalker, "textBoxHeadingTalker");
         this.textBoxHeadingTalker.Name = "textBoxHeadingTalker";
         // 
         // label5
         // 
         resources.ApplyResources(this.label5, "label5");
         this.label5.Name = "label5";
         // 
         // label6
         // 
         resources.ApplyResources(this.label6, "label6");
         this.label6.Name = "label6";
         // 
         // comboBoxHeadingPort
         // 
         resources.ApplyResources(this.comboBoxHeadingPort, "comboBoxHeadingPort");
         this.comboBoxHeadingPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxHeadingPort.Items")});
         this.comboBoxHeadingPort.Name = "comboBoxHeadingPort";
         this.comboBoxHeadingPort.SelectionChangeCommitted += new System.EventHandler(this.comboBoxHeadingPort_SelectionChangeCommitted);
         // 
         // buttonHeadingSetup
         // 
         resources.ApplyResources(this.buttonHeadingSetup, "buttonHeadingSetup");
         this.buttonHeadingSetup.Name = "buttonHeadingSetup";
         this.buttonHeadingSetup.Click += new System.EventHandler(this.buttonHeadingSetup_Click);
         // 
         // label7
         // 
         resources.ApplyResources(this.label7, "label7");
         this.label7.Name = "label7";
         // 
         // comboBoxHeadingSentence
         // 
         resources.ApplyResources(this.comboBoxHeadingSentence, "comboBoxHeadingSentence");
         this.comboBoxHeadingSentence.Items.AddRange(new object[] {
            resources.GetString("comboBoxHeadingSentence.Items"),
            resources.GetString("comboBoxHeadingSentence.Items1"),
            resources.GetString("comboBoxHeadingSentence.Items2"),
            resources.GetString("comboBoxHeadingSentence.Items3"),
            resources.GetString("comboBoxHeadingSentence.Items4")});
         this.comboBoxHeadingSentence.Name = "comboBoxHeadingSentence";
         // 
         // buttonHelp
         // 
         resources.ApplyResources(this.buttonHelp, "buttonHelp");
         this.buttonHelp.Name = "buttonHelp";
         this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
         // 
         // NavigationForm
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.buttonHelp);
         this.Controls.Add(this.tabVesselDistance);
         this.Controls.Add(this.buttonApply);
         this.Controls.Add(this.Cancel);
         this.Controls.Add(this.OK);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
         this.MaximizeBox = false;
         this.MinimizeBox = false;
         this.Name = "NavigationForm";
         this.ShowInTaskbar = false;
         this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
         this.Closing += new System.ComponentModel.CancelEventHandler(this.NavigationForm_Closing);
         this.tabVesselDistance.ResumeLayout(false);
         this.tabPagePosition.ResumeLayout(false);
         this.tabPagePosition.PerformLayout();
         this.tabPageSpeed.ResumeLayout(false);
         this.tabPageSpeed.PerformLayout();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSpeed)).EndInit();
         this.tabPageVesselDistance.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVesselDistance)).EndInit();
         this.tabPageHeading.ResumeLayout(false);
         this.tabPageHeading.PerformLayout();
         this.ResumeLayout(false);

		}
		#endregion

      /// <summary>
      /// Only records the prefix. paramSet is not re-subscribed here, so a source change after
      /// Initialize affects later polls and setup dialogs only.
      /// </summary>
      public void NotifyActiveSourceChanged(string bstrServerApplication)
      {
         //Save prefix for remote command
         serverApplicationPrefix = bstrServerApplication;
      }

      /// <summary>
      /// Expects an object array whose first element is the service provider handle and whose
      /// optional second element is state storage. Any exception, including a non-array argument,
      /// is swallowed, which leaves the services and paramSet unset.
      /// </summary>
      public void Initialize(object p)
		{
         try
         {
            object[] handle = p as object[];

            ServiceLocator locator = new ServiceLocator(handle[0]);

            integrator = locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;
            ParameterServer = locator.LocateService(typeof(IParameterServer)) as IParameterServer;
            helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;
            sensorInfo = locator.LocateService(typeof(IOwnShipSensorInfo)) as IOwnShipSensorInfo;

            // State storage is only taken from the optional second element; LoadState and
            // SaveState also replace it later.
            if (handle.Length > 1)
            {
               stateStorage = handle[1] as IStructuredParameterStorage2;
            }

            MsgLog.Initialize(locator.LocateService(typeof(IStatusMessageSink2)));

            // Casts the same first handle directly, not through the locator, to read the global
            // configuration.
            IComponentIntegrator2 integrator2 = handle[0] as IComponentIntegrator2;
            if (null != integrator2)
            {
               Object objGlobalConfig = null;
               integrator2.GetGlobalConfiguration(out objGlobalConfig);
               IStructuredParameterStorage globalConfigStorage = objGlobalConfig as IStructuredParameterStorage;
               if (null != globalConfigStorage)
               {
                  // Must run before InitializeParameters, which decides from applicationName
                  // whether to add the installed-transceivers proxy.
                  applicationName = globalConfigStorage.GetStrValue("AppName");
               }
            }

            InitializeParameters(ParameterServer);
         }
         catch (Exception)
         {
         }
      }
      /// <summary>
      /// lModeless is not used: the dialog is always modal. The method returns 0 in every case,
      /// including after a swallowed exception.
      /// </summary>
      public uint Activate(int lModeless)
      {
         try
         {
            if (stateStorage != null)
            {
               // Restores the saved position before the window is shown.
               LoadState(stateStorage, false, null);
            }

            this.ShowDialog();

            // Runs only after ShowDialog returns, so the proxies stay live for the whole time the
            // dialog is open.
            TerminateParameters();

            integrator = null;
            ParameterServer = null;
         }
         catch (Exception)
         {
         }
         return 0;
      }
      /// <summary>
      /// Only Top and Left are restored; width and height keep their current values even though
      /// SaveState writes them. A missing key falls back to the current bound, leaving that
      /// coordinate unchanged.
      /// </summary>
      public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
      {
         try
         {
            stateStorage = pUnkStateContext as IStructuredParameterStorage2;
            ParamStg stateStg = new ParamStg(pUnkStateContext);
            int top = stateStg.GetLongValue("Top", this.Bounds.Top);
            int left = stateStg.GetLongValue("Left", this.Bounds.Left);
            int height = this.Bounds.Height;
            int width = this.Bounds.Width;
            this.SetBounds(left, top, width, height);
         }
         catch (Exception)
         {
         }
      }
      /// <summary>
      /// Writes all four bounds into the given context and caches it as the new state storage.
      /// </summary>
      public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
      {
         try
         {
            stateStorage = pUnkStateContext as IStructuredParameterStorage2;
            ParamStg stateStg = new ParamStg(pUnkStateContext);
            stateStg.SetLongValue("Top", this.Bounds.Top);
            stateStg.SetLongValue("Left", this.Bounds.Left);
            stateStg.SetLongValue("Height", this.Bounds.Height);
            stateStg.SetLongValue("Width", this.Bounds.Width);
         }
         catch (Exception)
         {
         }
      }

      // Launch Port setup based on port type
      private void PortSetupForm(string sPort)
      {
         // Chooses the setup dialog by name prefix. For example, "Serial..." opens the serial
         // form, "Lan..." opens the LAN form, and anything else, such as "None", only shows an
         // "Invalid Port" box with the port as caption.
         if (sPort.StartsWith("Serial"))
         {
            SerialPortSetupForm portSetup = new SerialPortSetupForm(sPort, serverApplicationPrefix, integrator);
            portSetup.ShowDialog();
         }
         else if (sPort.StartsWith("Lan"))
         {
            LanPortSetupForm portSetup = new LanPortSetupForm(sPort, serverApplicationPrefix, integrator, true, false, null);
            portSetup.ShowDialog();
         }
         else
         {
            MessageBox.Show("Invalid Port", sPort);
         }
      }

      #region Parameters 

      /// <summary>
      /// The order matters. Proxies are initialized and added, bound to controls and given
      /// handlers, and only then is the set subscribed. The distance proxy is added after the
      /// subscription.
      /// </summary>
      private void InitializeParameters(object srv)
      {
         paramSet = new ParameterProxySet(srv);

         // Ends with '/', so sensor-relative names such as "GPS/PortNo" can be appended directly.
         string sensorProviderPath = EKText.SensorIOControlString + "/" +  EKText.SensorProviderString + "/";

         paramSet.Add(operationMode.Initialize(EKText.SounderOperationControlString + "/" + EKText.OperationModeString));

         paramSet.Add(availablePorts.Initialize(EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + AvailablePortsString));

         // For the two excluded application names, the transceiver proxy is never added to the
         // subscribed set, so the hardware distance list holds only serial ports.
         if (applicationName != "ME70" && applicationName != "MS70")
         {
            paramSet.Add(installedTransceivers.Initialize(EKText.TransceiverInstallationMgrString + "/" + EKText.InstalledTransceiversString)); 
         }

         paramSet.Add(distanceSourceOwnship.Initialize(EKText.OwnShipString + "/" + VesselDistanceSourceString));

         availablePorts.ValueChangeEvent += new ValueChangeEventHandler(AvailablePortsChanged);
         installedTransceivers.ValueChangeEvent += new ValueChangeEventHandler(InstalledTransceiversChanged);

         distanceSourceOwnship.ValueChangeEvent += new ValueChangeEventHandler(DistanceSourceOwnshipChanged);

         // initialize the sensor port parameters
         paramSet.Add( distancePort.Initialize(sensorProviderPath + "DistanceLog/PortNo"));
         paramSet.Add( positionPort.Initialize(sensorProviderPath + "GPS/PortNo"));
         paramSet.Add( speedPort.Initialize(sensorProviderPath + "SpeedLog/PortNo"));
         paramSet.Add( headingPort.Initialize(sensorProviderPath + "Gyro/PortNo"));
         paramSet.Add( positionTalkerID.Initialize(sensorProviderPath + "GPS/PreferedTalkerID"));
         paramSet.Add( headingTalkerID.Initialize(sensorProviderPath + "Gyro/PreferedTalkerID"));
         paramSet.Add(availableSensors.Initialize(EKText.SensorIOControlString + "/AvailableSensors"));

         // Initialized here, but it joins paramSet only after Subscribe, where its data source is
         // set by hand and its value fetched with PollValue.
         distance.Initialize( EKText.OwnShipString + "/" + EKText.VesselDistanceString );
         paramSet.Add( speed.Initialize(EKText.OwnShipString + "/" + EKText.SpeedString) );

         // Attached before the branch below. Only the branch without sensorInfo also initializes
         // manualSpeed and adds it to the set.
         manualSpeed.Attach(checkBoxManualSpeed);
         // Two configurations. With sensorInfo, the sentence proxies use the "...PriorityOverrule"
         // paths and the manual-speed flag lives in sensorInfo. Without it, they use the
         // "...Source" paths, and the distance port and manual speed are server parameters.
         if (null != sensorInfo)
         {
            paramSet.Add(speedSentenceOwnship.Initialize(EKText.OwnShipString + "/SpeedPriorityOverrule"));
            paramSet.Add(positionSentenceOwnship.Initialize(EKText.OwnShipString + "/PositionPriorityOverrule"));
            paramSet.Add(headingSentenceOwnship.Initialize(EKText.OwnShipString + "/HeadingPriorityOverrule"));

            // Changing CheckState raises CheckedChanged, which subscribes or unsubscribes the
            // speed proxy before the set itself is subscribed. No event fires if the state is
            // already unchecked.
            checkBoxManualSpeed.CheckState = sensorInfo.IsManualSpeed ? CheckState.Checked : CheckState.Unchecked;
         }
         else
         {
            paramSet.Add(speedSentenceOwnship.Initialize(EKText.OwnShipString + "/SpeedSource"));
            paramSet.Add(positionSentenceOwnship.Initialize(EKText.OwnShipString + "/PositionSource"));
            paramSet.Add(headingSentenceOwnship.Initialize(EKText.OwnShipString + "/HeadingSource"));

            paramSet.Add(distancePortOwnship.Initialize( EKText.OwnShipString + "/" + VesselDistancePortString));
            paramSet.Add(manualSpeed.Initialize(EKText.OwnShipString + "/ManualSpeed"));
         }

         // Added in both configurations, because the distance sentence path is the same either
         // way.
         paramSet.Add(distanceSentenceOwnship.Initialize(EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceSentenceString));

         speedSentenceOwnship.Attach(comboBoxSpeedProtocol);
         positionSentenceOwnship.Attach(comboBoxPositionProtocol);
         distanceSentenceOwnship.Attach(comboBoxVesselDistanceProtocol);
         headingSentenceOwnship.Attach(comboBoxHeadingSentence);

         distance.Attach(numericUpDownVesselDistance);
         speed.Attach(numericUpDownSpeed);

         positionTalkerID.Attach(textBoxTalkerIDPosition);
         headingTalkerID.Attach(textBoxHeadingTalker);

         // Scale back the UI value
         speed.scaleFactor = new decimal(-577057290, 4525, 0, false, 13 );

         // Handlers are wired before Subscribe, so any value delivered by the subscription already
         // reaches them.
         distancePortOwnship.ValueChangeEvent += new ValueChangeEventHandler(DistancePortOwnshipChanged);
         distancePort.ValueChangeEvent += new ValueChangeEventHandler(DistancePortChanged);
         positionPort.ValueChangeEvent += new ValueChangeEventHandler(PositionPortChanged);
         speedPort.ValueChangeEvent += new ValueChangeEventHandler(SpeedPortChanged);
         operationMode.ValueChangeEvent += new ValueChangeEventHandler(OperationModeChanged);
         availableSensors.ValueChangeEvent += new ValueChangeEventHandler(AvailableSensorsChanged);
         manualSpeed.ValueChangeEvent += new ValueChangeEventHandler(ManualSpeedChanged);
         headingPort.ValueChangeEvent += new ValueChangeEventHandler(HeadingPortChanged);

         // Subscribe to parameters
         paramSet.StateChanged += new StateChangeEventHandler(ParameterSetStateChanged);
         // Uses whatever prefix is current. A NotifyActiveSourceChanged call that arrives before
         // Initialize therefore decides the source.
         paramSet.Subscribe(serverApplicationPrefix);

         paramSet.Add(distance);
         // distance joined the set after Subscribe, so its data source is assigned directly before
         // polling.
         distance.DataSource = serverApplicationPrefix;
         distance.PollValue();

      }

      // Terminate parameters
      // --------------------
      private void TerminateParameters()
      {
         // Unhooks the Apply-button handler before Terminate, so tearing down the set cannot touch
         // the button. The other two sets are null-checked because they exist only once a
         // non-empty port or sensor list has arrived.
         paramSet.StateChanged -= new StateChangeEventHandler(ParameterSetStateChanged);
         paramSet.Terminate();

         if (paramSetPortProtocols != null)
         {
            paramSetPortProtocols.Terminate();
         }

         if (paramSetSensorPorts != null)
         {
            paramSetSensorPorts.Terminate();
         }
      }

      #endregion Parameters 

      // Release some services
      // ---------------------

      private void ReleaseServices()
      {
         // helpManager and sensorInfo are kept, so Help still works if the form is reused.
         integrator = null;
         ParameterServer = null;
         stateStorage = null;
      }
      
      #region Control state 

      /// <summary>
      /// Recomputes every enable flag from current state alone, so callers can invoke it after any
      /// change without ordering concerns. For speed, position and heading, index 0 is the
      /// designer-supplied item ahead of the appended ports. Any other index, including -1 (no
      /// selection), counts as a chosen port.
      /// </summary>
      private void UpdateControlState()
      {
         // Replay is a bit in the mode flags; other bits may be set alongside it.
         bool replaymode = ( operationMode.GetValue() & (int)(OperationModes.OM_REPLAY) ) != 0;

         // Port combos are locked in replay. The distance port combo may be disabled again below
         // whatever its replay state.
         comboBoxPositionPort.Enabled = !replaymode;
         comboBoxSpeedPort.Enabled = !replaymode;
         comboBoxVesselDistancePort.Enabled = !replaymode;
         comboBoxHeadingPort.Enabled = !replaymode;


         // Sentence and talker controls follow only the port choice; only the setup button also
         // requires non-replay mode.
         comboBoxSpeedProtocol.Enabled = comboBoxSpeedPort.SelectedIndex != 0; 
         textBoxTalkerIDSpeed.Enabled = comboBoxSpeedPort.SelectedIndex != 0;
         buttonSpeedSetup.Enabled = comboBoxSpeedPort.SelectedIndex != 0 && !replaymode;

         // Distance 
         if (currentDistanceSourceMode == DistanceSourceMode.Speed || currentDistanceSourceMode == DistanceSourceMode.None)
         {
            comboBoxVesselDistancePort.Enabled = false;
            comboBoxVesselDistanceProtocol.Enabled = false;
            buttonVesselDistanceSetup.Enabled = false;
         }
         else
         {
            if (!replaymode)
            {
               comboBoxVesselDistancePort.Enabled = true;
            }
         
            // In Hardware mode no protocol can be chosen and no setup dialog applies, whatever
            // port is selected.
            if (currentDistanceSourceMode == DistanceSourceMode.Hardware)
            {
               comboBoxVesselDistanceProtocol.Enabled = false;   
               buttonVesselDistanceSetup.Enabled = false;
            }
            else
            {
               // Uses > 0, unlike the other tabs, so both "None" (0) and no selection (-1) disable
               // the protocol and setup controls here.
               comboBoxVesselDistanceProtocol.Enabled = comboBoxVesselDistancePort.SelectedIndex > 0; 
               buttonVesselDistanceSetup.Enabled = comboBoxVesselDistancePort.SelectedIndex > 0 && !replaymode;
            }
         }

         // The fixed distance value is editable in every mode except Datagram.
         numericUpDownVesselDistance.Enabled = !(currentDistanceSourceMode == DistanceSourceMode.Datagram);            
            
         buttonPositionSetup.Enabled = comboBoxPositionPort.SelectedIndex != 0 && !replaymode;
         comboBoxPositionProtocol.Enabled = comboBoxPositionPort.SelectedIndex != 0;
         textBoxTalkerIDPosition.Enabled = comboBoxPositionPort.SelectedIndex != 0;

         // Reads the proxy, not the checkbox. checkBoxManualSpeed_CheckedChanged sets the same
         // flag from the checkbox.
         numericUpDownSpeed.Enabled = manualSpeed.GetValue() > 0;

         buttonHeadingSetup.Enabled = comboBoxHeadingPort.SelectedIndex != 0 && !replaymode;
         comboBoxHeadingSentence.Enabled = comboBoxHeadingPort.SelectedIndex != 0;   
         textBoxHeadingTalker.Enabled = comboBoxHeadingPort.SelectedIndex != 0;   
      }

      /// <summary>
      /// Rebuilds the distance port list for the current mode, and clearing it drops the selection,
      /// so callers reselect afterwards. "None" is always item 0. Datagram adds all ports (replay
      /// ports only in replay), Hardware adds serial ports and then installed transceivers, and
      /// None or Speed leaves only "None".
      /// </summary>
      private void PopulateDistancePort()
      {
         comboBoxVesselDistancePort.Items.Clear();

         comboBoxVesselDistancePort.Items.Add("None");

         if (currentDistanceSourceMode == DistanceSourceMode.Datagram)
         {
           if (availablePortsList != null)
           {
              foreach (string port in availablePortsList)
              {
                  if (!port.Contains("eplay") || ((operationMode.GetValue() & (int)OperationModes.OM_REPLAY) != 0))
                  {
                     comboBoxVesselDistancePort.Items.Add(port);
                  }
               }
           }
         }
         else if (currentDistanceSourceMode == DistanceSourceMode.Hardware)
         {
            if (availablePortsList != null)
            {
               foreach (String port in availablePortsList)
               {
                  if (port.StartsWith("Serial"))
                  {
                     comboBoxVesselDistancePort.Items.Add(port);
                  }
               }
            }

            if (installedTransceiversList != null)
            {
               foreach (String port in installedTransceiversList)
               {
                  comboBoxVesselDistancePort.Items.Add(port);
               }
            }
         }
      }

      /// <summary>
      /// Rebuilds the source list so that "Hardware pulse" is offered only outside replay. It then
      /// re-selects the current mode by index. For example, in replay with the mode at Hardware (3)
      /// there are only 3 items, so the selection becomes -1.
      /// </summary>
      private void PopulateDistanceSource()
      {
         comboBoxDistanceSource.Items.Clear();

         comboBoxDistanceSource.Text = "";
         comboBoxDistanceSource.Items.Add("None");
         comboBoxDistanceSource.Items.Add(SpeedString);
         comboBoxDistanceSource.Items.Add("Datagram");

         bool replaymode = ( operationMode.GetValue() & (int)(OperationModes.OM_REPLAY) ) != 0;
         if (!replaymode)
         {
            comboBoxDistanceSource.Items.Add("Hardware pulse");
         }

         // Setting SelectedIndex raises SelectedIndexChanged, but that handler returns unless the
         // combo has focus, so this does not write back to the server.
         comboBoxDistanceSource.SelectedIndex = (int) currentDistanceSourceMode < comboBoxDistanceSource.Items.Count ? (int) currentDistanceSourceMode : -1;
      }

      #endregion Control state 

      #region Validation

      /// <summary>
      /// Checks speed, position and heading in turn and stops at the first failure, after showing a
      /// message. A sensor whose port combo is at index 0 passes, while any other index, including
      /// -1, requires a sentence to be selected.
      /// </summary>
      private bool isDataValid()
      {
         if (comboBoxSpeedPort.SelectedIndex != 0 && comboBoxSpeedProtocol.SelectedIndex == -1)
         {
            MessageBox.Show(this, "Both port and NMEA sentence must be specified", "Speed sensor");
            return false;
         }

         if (comboBoxPositionPort.SelectedIndex != 0 && comboBoxPositionProtocol.SelectedIndex == -1)
         {
            MessageBox.Show(this, "Both port and NMEA sentence must be specified", "Position sensor");
            return false;
         }

         if (comboBoxHeadingPort.SelectedIndex != 0 && comboBoxHeadingSentence.SelectedIndex == -1)
         {
            MessageBox.Show(this, "Both port and NMEA sentence must be specified", "Heading sensor");
            return false;
         }

         return true;
      }

      // Check feasibility of changing port protocol
      private bool isPortChangeOK(string port, string protocol)
      {
         // Every member of this set is a SerialPortProtocolParameter, because
         // AvailablePortsChanged adds only that type.
         foreach (SerialPortProtocolParameter p in paramSetPortProtocols.Parameters)
         {
            if (p.serialPort == port)    // we found the port
            {
               if (p.GetValue() == protocol || p.GetValue() == "None")
               {
                  return true;   // no change is made or it's empty 
               }
               
               // check if sensors are using this port
               string usedBy = null;
               if (paramSetSensorPorts != null)
               foreach (SensorPortParameter s in paramSetSensorPorts.Parameters)
               {
                  if (s.GetValue() == port)
                  {
                     if (usedBy == null)
                     {
                        usedBy = s.sensor;
                     }
                     else
                     {
                        // Builds a comma-joined list. For example, a port shared by "GPS" and
                        // "Gyro" gives "GPS,Gyro", which the split below turns back into two
                        // sensor names.
                        usedBy += ",";
                        usedBy += s.sensor;
                     }
                  }
               }

               if (usedBy == null)
               {
                  return true;   // port is not used 
               }

               // Build a message and ask for confirmation
               string msg = port + " is already used by the following sensor(s):\r\n\r\n" + usedBy + "\r\n\r\n";
               msg += "Continue will release the port from the conflicting sensors(s)";

               if (DialogResult.OK == MessageBox.Show(this, msg, "Port protocol conflict", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) )
               {
                  string[] sensors = usedBy.Split(new char[]{','});

                  foreach (string s in sensors)
                  {
                     string path = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + s + "/" + SensorPortNoString;
                     // Written through paramSet, so the release is committed together with the
                     // other edits by AcceptChanges in Apply.
                     paramSet.SetStr(path, "None");
                  }

                  return true;
               }

               return false;
            }
         }

         // A port missing from the protocol set cannot conflict.
         return true;
      }

      #endregion Validation

      #region Parameter Changed Events

      // Distance priority changed - enable/disable some widgets
      // -------------------------------------------------------
      public void DistanceSourceOwnshipChanged(object sender, ValueChangeEventArgs args)
      {
         // Unsubscribe notifications carry nothing to display.
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(DistanceSourceOwnshipChanged), new Object[]{sender, args}); 
            return;
         }

         string str = args.parameterValue.ToString();

         // An empty value leaves the current mode and selection unchanged.
         if (str.Length == 0 )
         {
            return;
         }

         if (str.CompareTo(OwnShipParam.VesseDistanceHardwareString) == 0)
         {
            currentDistanceSourceMode = DistanceSourceMode.Hardware;
            // Index 3 exists only when "Hardware pulse" was added (outside replay); otherwise the
            // combo shows no selection while the mode is still Hardware.
            comboBoxDistanceSource.SelectedIndex = comboBoxDistanceSource.Items.Count > 3 ? 3 : -1;
         }
         else if (str.CompareTo(OwnShipParam.VesselDistanceInputString) == 0)
         {
            currentDistanceSourceMode = DistanceSourceMode.Datagram;
            comboBoxDistanceSource.SelectedIndex = 2;
         }
         else if (str.CompareTo(SpeedString) == 0 )
         {
            currentDistanceSourceMode = DistanceSourceMode.Speed;
            comboBoxDistanceSource.SelectedIndex = 1;
         }
         else
         {
            // Any string not recognized above, including "None", maps to None.
            currentDistanceSourceMode = DistanceSourceMode.None;
            comboBoxDistanceSource.SelectedIndex = 0;
         }

         UpdateControlState();
         // Rebuilds the port list for the new mode. Its selection is restored by
         // DistancePortChanged or DistancePortOwnshipChanged, or by the source combo handler.
         PopulateDistancePort();


      }

      public void DistancePortOwnshipChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         if (InvokeRequired)
         {
            BeginInvoke(new ValueChangeEventHandler(DistancePortOwnshipChanged), new Object[] { sender, args });
            return;
         }

         // This proxy only drives the combo in Hardware mode. In Datagram mode DistancePortChanged
         // does it instead.
         if (currentDistanceSourceMode == DistanceSourceMode.Hardware)
         {
            // FindStringExact returns -1 when the port is not listed, which clears the selection.
            comboBoxVesselDistancePort.SelectedIndex = comboBoxVesselDistancePort.FindStringExact(args.parameterValue.ToString());
            UpdateControlState();
         }
      }

      // The list of available port has changed
      // --------------------------------------
      public void AvailablePortsChanged(object sender, ValueChangeEventArgs args)
      {
         // Unlike the other handlers, this one has no unsubscribe check.
         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(AvailablePortsChanged), new Object[] { sender, args });
            return;
         }

         // Split never returns null, so the null test below is always true.
         availablePortsList = args.parameterValue.ToString().Split(new char[]{','});

         if( availablePortsList != null )
         {
            // Ports are appended after the designer-supplied first item of each combo.
            foreach (String port in availablePortsList)
            {
               // Don't add the replay port except in replay mode
               if (!port.Contains("eplay") || ((operationMode.GetValue() & (int)OperationModes.OM_REPLAY) !=0))
               {
                  comboBoxSpeedPort.Items.Add(port);
                  comboBoxPositionPort.Items.Add(port);
                  comboBoxHeadingPort.Items.Add(port);
               }
            }
         }

         // The distance port list is rebuilt from the new list whatever the current mode.
         PopulateDistancePort();

         if (availablePortsList != null && availablePortsList.Length != 0)
         {
            if (paramSetPortProtocols==null)
            {
               paramSetPortProtocols = new ParameterProxySet(ParameterServer);
            } 
            else
            {
               // Tears down the previous set before replacing it, so the proxies of ports that
               // have disappeared are released.
               paramSetPortProtocols.Terminate();
               paramSetPortProtocols = null;
               paramSetPortProtocols = new ParameterProxySet(ParameterServer);
            }

            foreach (string port in availablePortsList)
            {
               SerialPortProtocolParameter p = new SerialPortProtocolParameter();
               p.serialPort = port; 

               // Builds each port's protocol path as port provider path + port + "/Protocol".
               paramSetPortProtocols.Add(p.Initialize(EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + port + "/" + ProtocolString));
            }

            paramSetPortProtocols.ParameterChanged += new ParameterChangeEventHandler(SerialPortProtocolChanged);
            // Values are fetched once with PollValues using the current prefix; this set is never
            // passed to Subscribe.
            paramSetPortProtocols.PollValues(serverApplicationPrefix);         
         }
      }

      // The list of available sensors has changed
      // -----------------------------------------
      public void AvailableSensorsChanged(object sender, ValueChangeEventArgs args)
      {
         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(AvailableSensorsChanged), new Object[]{sender, args});
            return;
         }

         // Each sensor name becomes one SensorPortParameter; isPortChangeOK scans this set to find
         // which sensors use a port.
         string[] sensors = args.parameterValue.ToString().Split(new char[]{','});

         if (sensors!=null && sensors.Length!=0)
         {
            if (paramSetSensorPorts==null)
            {
               paramSetSensorPorts = new ParameterProxySet(ParameterServer);
            } 
            else
            {
               // The old set is terminated before the new one replaces it, which releases proxies
               // for sensors no longer listed.
               paramSetSensorPorts.Terminate();

               paramSetSensorPorts = null;
               paramSetSensorPorts = new ParameterProxySet(ParameterServer);
            }

            foreach (string sensor in sensors)
            {
               SensorPortParameter p = new SensorPortParameter();

               p.sensor = sensor; 

               paramSetSensorPorts.Add(p.Initialize(EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + sensor + "/" + SensorPortNoString));
            }

            paramSetSensorPorts.ParameterChanged += new ParameterChangeEventHandler(SensorPortsChanged);
            paramSetSensorPorts.PollValues(serverApplicationPrefix);         
         }
      }

      public void InstalledTransceiversChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         // Checked before the thread switch, so a null value is never posted to the UI thread.
         if (args.parameterValue == null)
         {
            return;
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(InstalledTransceiversChanged), new Object[]{sender, args});
            return;
         }

         // Kept for PopulateDistancePort, which appends these names after the serial ports in
         // Hardware mode.
         installedTransceiversList = args.parameterValue.ToString().Split(new char[]{','});
         PopulateDistancePort();
      }

      // Change in Speed port
      // --------------------
      public void SpeedPortChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }
         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(SpeedPortChanged), new Object[]{sender, args});
            return;
         }
         
         // If the port list has not arrived yet, FindStringExact returns -1 and the combo shows no
         // selection until a later change.
         comboBoxSpeedPort.SelectedIndex = comboBoxSpeedPort.FindStringExact(args.parameterValue.ToString());

         UpdateControlState();
      }

      // Change in Position port
      // -----------------------
      public void PositionPortChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(PositionPortChanged), new Object[]{sender, args});
            return;
         }

         comboBoxPositionPort.SelectedIndex = comboBoxPositionPort.FindStringExact(args.parameterValue.ToString());

         UpdateControlState();
      }

      public void DistancePortChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(DistancePortChanged), new Object[]{sender, args});
            return;
         }

         // In other modes the combo shows a different list or the hardware port, so the datagram
         // port is not shown.
         if( currentDistanceSourceMode == DistanceSourceMode.Datagram )
         {
            comboBoxVesselDistancePort.SelectedIndex = comboBoxVesselDistancePort.FindStringExact(args.parameterValue.ToString());

            UpdateControlState();
         }
      }

      // Change in Heading port
      // ----------------------
      public void HeadingPortChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(HeadingPortChanged), new Object[]{sender, args});
            return;
         }

         comboBoxHeadingPort.SelectedIndex = comboBoxHeadingPort.FindStringExact(args.parameterValue.ToString());

         UpdateControlState();
      }

      /// <summary>
      /// Apply stays enabled only while paramSet holds uncommitted edits.
      /// </summary>
      private void ParameterSetStateChanged(object sender, EventArgs e)
      {
         // Enable buttons 
         buttonApply.Enabled = paramSet.HasChanges();
      }

      /// <summary>
      /// Raised for any proxy in paramSetPortProtocols; marshalled to the UI thread before the set
      /// is touched.
      /// </summary>
      public void SerialPortProtocolChanged(object sender, ParameterChangeEventArgs args)
      {
         if (InvokeRequired)
         {   
            BeginInvoke(new ParameterChangeEventHandler(SerialPortProtocolChanged), new Object[]{sender, args});
            return;
         }
         
         paramSetPortProtocols.IsValid();
      }

      /// <summary>
      /// Raised for any proxy in paramSetSensorPorts; marshalled to the UI thread like the protocol
      /// handler.
      /// </summary>
      public void SensorPortsChanged(object sender, ParameterChangeEventArgs args)
      {
         if (InvokeRequired)
         {   
            BeginInvoke(new ParameterChangeEventHandler(SensorPortsChanged), new Object[]{sender, args});
            return;
         }
         
         paramSetSensorPorts.IsValid();
      }

      // Operation mode changed 
      // ----------------------
      public void OperationModeChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            return;  // No Task
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(OperationModeChanged), new Object[]{sender, args});
            return;
         }

         // A change of the replay bit adds or removes the "Hardware pulse" source, so the list is
         // rebuilt before the enable flags are recomputed.
         PopulateDistanceSource();

         UpdateControlState();
      }

      // Manual speed changed
      // --------------------
      public void ManualSpeedChanged(object sender, ValueChangeEventArgs args)
      {
         if (ChangeType.CHANGED_UNSUBSCRIBED == args.changeType)
         {
            // Even on unsubscribe, a positive value sets the speed box minimum to zero (decimal 0
            // with scale 1) before returning.
            if ((int)args.parameterValue > 0)
            {
               numericUpDownSpeed.Minimum = new Decimal(0, 0, 0, false, 1);
            }
            return;  // No Task
         }

         if (InvokeRequired)
         {   
            BeginInvoke(new ValueChangeEventHandler(ManualSpeedChanged), new Object[]{sender, args});
            return;
         }

         UpdateControlState();
      }

      #endregion Parameter Changed Events 

      #region Combo Box Events 

      /// <summary>
      /// SelectionChangeCommitted fires only on a user choice. Selections set by the server
      /// handlers therefore never write back to the proxies.
      /// </summary>
      private void comboBoxPositionPort_SelectionChangeCommitted(object sender, EventArgs e)
      {
         positionPort.SetValue(comboBoxPositionPort.SelectedItem.ToString());

         UpdateControlState(); 
      }

      private void comboBoxSpeedPort_SelectionChangeCommitted(object sender, EventArgs e)
      {
         speedPort.SetValue(comboBoxSpeedPort.SelectedItem.ToString());

         UpdateControlState(); 
      }

      private void comboBoxVesselDistancePort_SelectionChangeCommitted(object sender, EventArgs e)
      {
         string value = comboBoxVesselDistancePort.SelectedItem.ToString();

         // Both distance port proxies receive the choice. Apply later discards the datagram one in
         // Hardware mode and uses the hardware one only when the source or hardware port changed.
         distancePort.SetValue(value);

         distancePortOwnship.SetValue(value);

         UpdateControlState(); 
      }

      private void comboBoxHeadingPort_SelectionChangeCommitted(object sender, EventArgs e)
      {
         headingPort.SetValue(comboBoxHeadingPort.SelectedItem.ToString());

         UpdateControlState(); 
      }

      private void comboBoxDistanceSource_SelectedIndexChanged(object sender, EventArgs e)
      {
         // Only acts on user input. Programmatic selection from DistanceSourceOwnshipChanged or
         // PopulateDistanceSource happens while the combo is unfocused, so it is not echoed back
         // to the server.
         if (!comboBoxDistanceSource.Focused)
         {
            return;
         }

         switch (comboBoxDistanceSource.SelectedIndex)
         {
            case 0:
               currentDistanceSourceMode = DistanceSourceMode.None;
               distanceSourceOwnship.SetValue("None");
               break;

            case 1:
               currentDistanceSourceMode = DistanceSourceMode.Speed;
               distanceSourceOwnship.SetValue(SpeedString);
               break;

            case 2:
               currentDistanceSourceMode = DistanceSourceMode.Datagram;
               distanceSourceOwnship.SetValue(OwnShipParam.VesselDistanceInputString);
               // Marks the datagram port and sentence as changed even if their values are the
               // same, so both are written on the next commit.
               distancePort.SetChanged();
               distanceSentenceOwnship.SetChanged();
               break;
                        
            case 3:
               currentDistanceSourceMode = DistanceSourceMode.Hardware;
               distanceSourceOwnship.SetValue(OwnShipParam.VesseDistanceHardwareString);
               break;
         }

         // The port list must match the new mode before the stored port can be looked up in it.
         PopulateDistancePort();

         if( currentDistanceSourceMode == DistanceSourceMode.Datagram )
         {
            // For example, if the stored datagram port no longer appears in the list, index 0
            // ("None") is selected and written to the proxy.
            int index = comboBoxVesselDistancePort.FindStringExact(distancePort.GetValue());

            // If not found, select the first entry
            if( index == -1 && comboBoxVesselDistancePort.Items.Count > 0)
            {
               distancePort.SetValue(comboBoxVesselDistancePort.Items[0].ToString());
               index = 0;
            }

           comboBoxVesselDistancePort.SelectedIndex = index;
         }
         else if( currentDistanceSourceMode == DistanceSourceMode.Hardware )
         {
            // Same fallback for the hardware port, using the hardware-port proxy instead.
            int index = comboBoxVesselDistancePort.FindStringExact(distancePortOwnship.GetValue());
            // If not found, select the first entry
            if (index == -1 && comboBoxVesselDistancePort.Items.Count > 0)
            {
               distancePortOwnship.SetValue(comboBoxVesselDistancePort.Items[0].ToString());
               index = 0;
            }
            comboBoxVesselDistancePort.SelectedIndex = index;
         }

         UpdateControlState();
      }
      
      #endregion Combo Box Events 

      #region Button Events

      private void buttonPositionSetup_Click(object sender, System.EventArgs e)
      {
         // Passes the combo text, not the selected item; PortSetupForm decides by the name prefix.
         PortSetupForm(comboBoxPositionPort.Text);
      }

      private void buttonSpeedSetup_Click(object sender, System.EventArgs e)
      {
         PortSetupForm(comboBoxSpeedPort.Text);
      }

      private void buttonVesselDistanceSetup_Click(object sender, System.EventArgs e)
      {
         PortSetupForm(comboBoxVesselDistancePort.Text);
      }

      private void buttonHeadingSetup_Click(object sender, System.EventArgs e)
      {
         PortSetupForm(comboBoxHeadingPort.Text);
      }

      private void OK_Click(object sender, System.EventArgs e)
      {
         // Validation is done here before Apply, so an invalid entry leaves the dialog open. Apply
         // validates again on its own path.
         if (!isDataValid())
         {
            return;
         }

         // Declining a protocol conflict inside Apply only reverts that port; the dialog still
         // closes with OK.
         buttonApply_Click(sender,e);

         DialogResult = DialogResult.OK;

         Close();
      }

      /// <summary>
      /// Processes each sensor in a fixed order. For every changed port other than "None", it makes
      /// sure the port's protocol is "Nmea", releasing conflicting sensors if the user agrees, or
      /// reverts and re-polls the port if not. It then mirrors the ports into the per-sensor
      /// proxies and commits paramSet.
      /// </summary>
      private void buttonApply_Click(object sender, System.EventArgs e)
      {
         if (!isDataValid())
         {
            return;
         }

         if (positionPort.HasChanged() && positionPort.GetValue().CompareTo("None") != 0 )
         {
            if (isPortChangeOK(positionPort.GetValue(), "Nmea"))
            {
               string sPath = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + positionPort.GetValue() + "/";
               paramSet.SetStr(sPath + ProtocolString, "Nmea");
            }
            else
            {
               positionPort.RejectChanges();
               // Reverts the local edit and re-fetches the server value, so the combo returns to
               // the current port.
               positionPort.PollValue();
            }
         }

         if (speedPort.HasChanged() && speedPort.GetValue().CompareTo("None") != 0)
         {
            if (isPortChangeOK( speedPort.GetValue(), "Nmea") )
            {
               string sPath = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + speedPort.GetValue() + "/";
               paramSet.SetStr(sPath + ProtocolString, "Nmea");
            }
            else
            {
               speedPort.RejectChanges();
               speedPort.PollValue();
            }
         }

         // No change of protocol possible - but a decision of Datagram or hardware may change the path
         if( distancePortOwnship.HasChanged() || distanceSourceOwnship.HasChanged() )
         {
            // This transceiver-side source is set only when the distance source or hardware port
            // changed.
            string sPath = EKText.TransceiverMgrString + "/" + EKText.TransceiverDistanceSensorSourceString;
            if (currentDistanceSourceMode == DistanceSourceMode.Hardware)
            {
               // For example, "Serial1" or a LAN port writes an empty source, while a transceiver
               // name taken from the installed list is written as-is.
               if (distancePortOwnship.GetValue().StartsWith("Ser") || distancePortOwnship.GetValue().StartsWith("Lan"))
               {
                  paramSet.SetStr(sPath, "");
               }
               else
               {
                  paramSet.SetStr(sPath, distancePortOwnship.GetValue());
               }
            }
            else
            {
               paramSet.SetStr(sPath, "");
            }
         }

         // if hardware is selected, changing port is impossible
         if( currentDistanceSourceMode == DistanceSourceMode.Hardware )
         {
            // The datagram port and sentence edits are discarded so that they are not committed
            // alongside a hardware source.
            distancePort.RejectChanges();
            distanceSentenceOwnship.RejectChanges();
         }

         // The datagram port is only validated and applied while Datagram is the active mode.
         if (currentDistanceSourceMode == DistanceSourceMode.Datagram && distancePort.HasChanged() && distancePort.GetValue().CompareTo("None") != 0 )
         {
            if ( isPortChangeOK( distancePort.GetValue(), "Nmea"))
            {
               string sPath = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + distancePort.GetValue() + "/";
               paramSet.SetStr(sPath + ProtocolString, "Nmea");
            }
            else
            {
               distancePort.RejectChanges();
               distancePort.PollValue();

               // Both distance port proxies are reverted, because the combo handler writes them
               // together.
               distancePortOwnship.RejectChanges();
               distancePortOwnship.PollValue();
            }
         }

         if( headingPort.HasChanged() && headingPort.GetValue().CompareTo("None") != 0 )
         {
            if (isPortChangeOK( headingPort.GetValue(), "Nmea") )
            {
                  string sPath = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/" + headingPort.GetValue() + "/";
                  paramSet.SetStr(sPath + ProtocolString, "Nmea");
            }
            else
            {
               headingPort.RejectChanges();
               headingPort.PollValue();
            }
         }

          // Each sensor's port proxy receives the port changed on its tab. Sensor names are
          // matched against the name constants, so sensors not among the four are left alone.
          if (paramSetSensorPorts != null)
          foreach (SensorPortParameter port in paramSetSensorPorts.Parameters)
         {
            if (port.sensor == PositionSensorString && positionPort.HasChanged() )
            {
               port.SetValue(positionPort.GetValue());
            }
            if (port.sensor == SpeedSensorString && speedPort.HasChanged() )
            {
               port.SetValue(speedPort.GetValue());
            }
            if (port.sensor == DistanceSensorString && distancePort.HasChanged() )
            {
               port.SetValue(distancePort.GetValue());
            }
            if (port.sensor == HeadingSensorString && headingPort.HasChanged() )
            {
               port.SetValue(headingPort.GetValue());
            }
         }

         if (null != sensorInfo)
         {
            // Only the value 1 counts as manual; the flag goes straight to sensorInfo rather than
            // through paramSet.
            sensorInfo.IsManualSpeed = manualSpeed.GetValue() == 1;
         }

         // Commits everything queued in paramSet, including the protocol and released-sensor
         // writes made above.
         paramSet.AcceptChanges();

         buttonApply.Enabled = paramSet.HasChanges();
      }

      #endregion Button events

      #region Windows event 

      private void buttonHelp_Click(object sender, EventArgs e)
      {
         if (null != helpManager)
         {
            helpManager.ShowHelp(this, "ek6_para_navigation.html");
         }
      }

      /// <summary>
      /// Saves the bounds before ReleaseServices clears stateStorage; reversing these two steps
      /// would skip the save.
      /// </summary>
      private void NavigationForm_Closing(object sender, CancelEventArgs e)
      {
         if (stateStorage != null)
         {
            SaveState(stateStorage, false, null);
         }

         ReleaseServices();
      }
      #endregion Windows event 

      // Manual speed updated 
      // --------------------
      private void checkBoxManualSpeed_CheckedChanged(object sender, EventArgs e)
      {
         // The speed box follows the checkbox directly as well as through manualSpeed in
         // UpdateControlState.
         numericUpDownSpeed.Enabled = checkBoxManualSpeed.Checked;

         if (numericUpDownSpeed.Enabled)
         {
            // In manual mode the speed proxy stops following the server and is marked changed, so
            // the typed value is written on the next commit. Unchecking resubscribes it.
            speed.Unsubscribe();
            speed.SetChanged();
         }
         else
         {
            speed.Subscribe();
         }
      }
	}
}

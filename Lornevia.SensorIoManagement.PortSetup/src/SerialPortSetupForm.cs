/*
 * Edits one serial port's baud rate, data bits and parity through parameter proxies, and shows its
 * COM name read-only. The constructor finds the parameter server and help manager through the
 * integrator, then InitializeParameters builds one ParameterProxySet under the port's path, binds
 * three values to combo boxes, routes PortNo to a label and polls the server. Each StateChanged
 * from the set re-evaluates whether Apply is enabled. OK and Apply write pending edits through
 * AcceptChanges, and closing the form tears the set down.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;

namespace Lornevia.SensorIoManagement.PortSetup
{
	public class SerialPortSetupForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Three GUI parameters that are bound to combo boxes in InitializeParameters, so their
		/// values flow between the server and the controls.
		/// </summary>
		GUIStringParameter	baudrate	= new GUIStringParameter();
		GUIStringParameter	databit		= new GUIStringParameter();
		GUIStringParameter	parity		= new GUIStringParameter();
		/// <summary>
		/// A plain proxy rather than a GUI parameter, since the COM name is shown but never edited
		/// here.
		/// </summary>
		Lornevia.CommonAndInterfaces.Utility.Parameter.User.StringParameterProxy comPort = new StringParameterProxy();

		/// <summary>
		/// Holds all four proxies. It is created in InitializeParameters and terminated only in
		/// TerminateParameters.
		/// </summary>
		ParameterProxySet	paramSet;
		IHelpMgr			helpManager;

		/// <summary>
		/// Leaf names appended to the port prefix, so each must match a parameter name under that
		/// port on the server.
		/// </summary>
		const string		BaudrateString		= "Baudrate";
		const string		DatabitString		= "Databit";
		const string		ParityString		= "Parity";
		const string		PortNoString		= "PortNo";
		
		

		#region COMPONENTS
		private System.Windows.Forms.Button			buttonApply;
		private System.Windows.Forms.Button			Cancel;
		private System.Windows.Forms.Button			OK;
		private System.Windows.Forms.ComboBox		comboBoxBaudRate;
		private System.Windows.Forms.Label			labelBaudRate;
		private System.Windows.Forms.ComboBox		comboBoxDataBits;
		private System.Windows.Forms.Label			labelDataBits;
		private System.Windows.Forms.ComboBox		comboBoxParity;
		private System.Windows.Forms.Label			labelParity;
		private System.Windows.Forms.Button			buttonHelp;
		private System.Windows.Forms.Label			label1;
		private System.Windows.Forms.Label			labelComPort;
		#endregion
		private System.ComponentModel.Container		components = null;

		#region CONSTRUCTION

		/// <summary>
		/// The port name feeds both the title and every parameter path. serverApplication is passed
		/// on to PollValues.
		/// </summary>
		public SerialPortSetupForm(string port, string serverApplication, object integrator)
		{
			InitializeComponent();
			// For example, port "COM3" makes the title "COM3 " followed by the designer title.
			this.Text=port + " " + this.Text;

			ServiceLocator locator = new ServiceLocator(integrator);

			// If the located service is not an IParameterServer, "as" yields null.
			IParameterServer parameterServer = locator.LocateService(typeof(Lornevia.CommonAndInterfaces.InteropInterfaces.IParameterServer)) as IParameterServer;

			// This can be null, and the Help button then does nothing.
			helpManager = locator.LocateService(typeof(Lornevia.CommonAndInterfaces.Interop.HelpManagement.IHelpMgr)) as IHelpMgr;


			// Must follow InitializeComponent, because Attach and the PortNo handler use the combo
			// boxes and labelComPort, which are still null before that call.
			InitializeParameters(port,serverApplication,parameterServer);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialPortSetupForm));
			this.buttonApply = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.comboBoxBaudRate = new System.Windows.Forms.ComboBox();
			this.labelBaudRate = new System.Windows.Forms.Label();
			this.comboBoxDataBits = new System.Windows.Forms.ComboBox();
			this.labelDataBits = new System.Windows.Forms.Label();
			this.comboBoxParity = new System.Windows.Forms.ComboBox();
			this.labelParity = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.labelComPort = new System.Windows.Forms.Label();
			this.SuspendLayout();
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
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// OK
			// 
			resources.ApplyResources(this.OK, "OK");
			this.OK.Name = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// comboBoxBaudRate
			// 
			resources.ApplyResources(this.comboBoxBaudRate, "comboBoxBaudRate");
			this.comboBoxBaudRate.Items.AddRange(new object[] {
															  resources.GetString("comboBoxBaudRate.Items"),
															  resources.GetString("comboBoxBaudRate.Items1"),
															  resources.GetString("comboBoxBaudRate.Items2"),
															  resources.GetString("comboBoxBaudRate.Items3"),
															  resources.GetString("comboBoxBaudRate.Items4"),
															  resources.GetString("comboBoxBaudRate.Items5"),
															  resources.GetString("comboBoxBaudRate.Items6"),
															  resources.GetString("comboBoxBaudRate.Items7"),
															  resources.GetString("comboBoxBaudRate.Items8"),
															  resources.GetString("comboBoxBaudRate.Items9")});
			this.comboBoxBaudRate.Name = "comboBoxBaudRate";
			// 
			// labelBaudRate
			// 
			resources.ApplyResources(this.labelBaudRate, "labelBaudRate");
			this.labelBaudRate.Name = "labelBaudRate";
			// 
			// comboBoxDataBits
			// 
			this.comboBoxDataBits.Items.AddRange(new object[] {
															  resources.GetString("comboBoxDataBits.Items"),
															  resources.GetString("comboBoxDataBits.Items1")});
			resources.ApplyResources(this.comboBoxDataBits, "comboBoxDataBits");
			this.comboBoxDataBits.Name = "comboBoxDataBits";
			// 
			// labelDataBits
			// 
			resources.ApplyResources(this.labelDataBits, "labelDataBits");
			this.labelDataBits.Name = "labelDataBits";
			// 
			// comboBoxParity
			// 
			this.comboBoxParity.Items.AddRange(new object[] {
															resources.GetString("comboBoxParity.Items"),
															resources.GetString("comboBoxParity.Items1"),
															resources.GetString("comboBoxParity.Items2")});
			resources.ApplyResources(this.comboBoxParity, "comboBoxParity");
			this.comboBoxParity.Name = "comboBoxParity";
			// 
			// labelParity
			// 
			resources.ApplyResources(this.labelParity, "labelParity");
			this.labelParity.Name = "labelParity";
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// labelComPort
			// 
			this.labelComPort.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.labelComPort, "labelComPort");
			this.labelComPort.Name = "labelComPort";
			// 
			// SerialPortSetupForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.labelComPort);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.labelParity);
			this.Controls.Add(this.comboBoxParity);
			this.Controls.Add(this.labelDataBits);
			this.Controls.Add(this.comboBoxDataBits);
			this.Controls.Add(this.labelBaudRate);
			this.Controls.Add(this.comboBoxBaudRate);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.OK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SerialPortSetupForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.SerialPortSetupForm_Closing);
			this.ResumeLayout(false);
		}
		#endregion
		/// <summary>
		/// The set is polled once rather than subscribed, so values are fetched when the form
		/// opens.
		/// </summary>
		private void InitializeParameters(string port, string serverApplication, object parameterServer)
		{
			paramSet = new ParameterProxySet(parameterServer);

			// For example, the baud rate path is ".../<port>/Baudrate" under the sensor IO port
			// provider.
			string portPrefix = EKText.SensorIOControlString + @"/" + EKText.PortProviderString + @"/" + port + @"/" ;

			paramSet.Add(baudrate.Initialize(		portPrefix + BaudrateString));
			paramSet.Add(databit.Initialize(		portPrefix + DatabitString));
			paramSet.Add(parity.Initialize(			portPrefix + ParityString));
			// PortNo is not bound to a combo box. It is only shown in labelComPort through
			// PortNoChanged.
			paramSet.Add(comPort.Initialize(			portPrefix + PortNoString));

			// Each Attach ties a parameter to its combo box. The order of the Add calls above does
			// not depend on these bindings.
			baudrate.Attach(comboBoxBaudRate);
			databit.Attach(comboBoxDataBits);
			parity.Attach(comboBoxParity);


			comPort.ValueChangeEvent += new ValueChangeEventHandler(PortNoChanged);
		
		
			// Both handlers are attached before PollValues so the values it delivers reach them.
			paramSet.StateChanged += new StateChangeEventHandler(ParameterSetStateChanged);

			
			paramSet.PollValues(serverApplication);
		}

		private void TerminateParameters()
		{
			// A new delegate instance still unsubscribes, because delegates compare equal by
			// target and method.
			paramSet.StateChanged -= new StateChangeEventHandler(ParameterSetStateChanged);
			paramSet.Terminate();
		}

		
		public void PortNoChanged(object sender, ValueChangeEventArgs args)
		{
			// On a parameter error, the label keeps its previous text.
			if (args.changeType==ChangeType.PARAMETER_ERROR)
			{
				return;
			}

			// The value is shown exactly as its ToString text.
			labelComPort.Text = args.parameterValue.ToString();
			
		}
		#endregion

		#region INTERNAL METHODS
		private void ParameterSetStateChanged(object sender, EventArgs e)
		{
			// Apply is enabled only while at least one parameter in the set holds an unwritten
			// edit.
			buttonApply.Enabled = (paramSet.HasChanges());
		}
		#endregion

		#region EVENT HANDLERS
		private void OK_Click(object sender, System.EventArgs e)
		{
			// Pending edits are written first. Closing then raises SerialPortSetupForm_Closing,
			// which terminates the parameters.
			paramSet.AcceptChanges();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			// No AcceptChanges here, so pending edits are never written by this form.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			// Writes every pending edit in the set, not just the one last changed.
			paramSet.AcceptChanges();
			// HasChanges is checked again after writing, so Apply disables once nothing is
			// pending.
			buttonApply.Enabled = (paramSet.HasChanges());
					
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			if (helpManager != null)
			{
				// The page name is fixed, so the same help topic opens for every port.
				helpManager.ShowHelp(this, "ek6_para_serial_port_setup.html");
			}
		}	
		#endregion EVENT HANDLERS

		private void SerialPortSetupForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing fires on every close path, including the title bar, so the parameters are
			// always terminated.
			TerminateParameters();
		}
	}
}

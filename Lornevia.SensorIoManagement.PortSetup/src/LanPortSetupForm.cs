/*
 * Edits three parameters of one LAN port: local port, remote IP address and remote port. Each is a
 * string proxy bound to a text box. The constructor builds the controls and enables the boxes from
 * the two flags. It then finds the parameter server and help manager through the integrator,
 * builds the proxy set and polls its values from serverApplication. The set's StateChanged event
 * turns Apply on or off from HasChanges. OK and Apply accept the edits, while Cancel closes
 * without accepting. Every close route passes through Closing, which terminates the set.
 */
using System;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.SensorIoManagement.PortSetup
{
	/// <summary>
	/// The set-up dialog of one LAN port, the counterpart of SerialPortSetupForm: the port's local
	/// port number and its remote IP address and port number under the sensor IO port provider.
	/// Sensor inputs edit the local side, outputs the remote side; the other side is shown only.
	/// </summary>
	public class LanPortSetupForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each proxy wraps one parameter under the port's path, and once attached it shows and
		/// edits one text box.
		/// </summary>
		GUIStringParameter	localPort		= new GUIStringParameter();
		GUIStringParameter	remoteIpAddress	= new GUIStringParameter();
		GUIStringParameter	remotePort		= new GUIStringParameter();

		/// <summary>
		/// Created in InitializeParameters and terminated on closing, after which it must not be
		/// used.
		/// </summary>
		ParameterProxySet	paramSet;
		/// <summary>
		/// Null when the integrator offers no help manager, in which case Help does nothing.
		/// </summary>
		IHelpMgr			helpManager;

		const string		LocalPortString			= "LocalPort";
		const string		RemoteIpAddressString	= "RemoteIpAddress";
		const string		RemotePortString		= "RemotePort";

		#region COMPONENTS
		private System.Windows.Forms.Button			buttonApply;
		private System.Windows.Forms.Button			Cancel;
		private System.Windows.Forms.Button			OK;
		private System.Windows.Forms.Button			buttonHelp;
		private System.Windows.Forms.Label			labelLocalPort;
		private System.Windows.Forms.TextBox		textBoxLocalPort;
		private System.Windows.Forms.Label			labelRemoteIpAddress;
		private System.Windows.Forms.TextBox		textBoxRemoteIpAddress;
		private System.Windows.Forms.Label			labelRemotePort;
		private System.Windows.Forms.TextBox		textBoxRemotePort;
		#endregion

		#region CONSTRUCTION

		/// <summary>
		/// For example, port "Lan Port 1" makes the title "Lan Port 1 LAN Port Setup".
		/// localEditable and remoteEditable enable the local and the remote settings; output is the
		/// calling output line's path, which the port's own settings do not need.
		/// </summary>
		public LanPortSetupForm(string port, string serverApplication, object integrator, bool localEditable, bool remoteEditable, object output)
		{
			InitializeComponent();
			this.Text = port + " " + this.Text;

			// Disabled boxes still show their values, because all three proxies are attached
			// whatever the flags say.
			textBoxLocalPort.Enabled = localEditable;
			textBoxRemoteIpAddress.Enabled = remoteEditable;
			textBoxRemotePort.Enabled = remoteEditable;

			ServiceLocator locator = new ServiceLocator(integrator);
			IParameterServer parameterServer = locator.LocateService(typeof(IParameterServer)) as IParameterServer;
			helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;

			// Must follow InitializeComponent, because the proxies are attached to text boxes
			// created there.
			InitializeParameters(port, serverApplication, parameterServer);
		}

		private void InitializeComponent()
		{
			this.buttonApply = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.labelLocalPort = new System.Windows.Forms.Label();
			this.textBoxLocalPort = new System.Windows.Forms.TextBox();
			this.labelRemoteIpAddress = new System.Windows.Forms.Label();
			this.textBoxRemoteIpAddress = new System.Windows.Forms.TextBox();
			this.labelRemotePort = new System.Windows.Forms.Label();
			this.textBoxRemotePort = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labelLocalPort
			// 
			this.labelLocalPort.Location = new System.Drawing.Point(12, 15);
			this.labelLocalPort.Name = "labelLocalPort";
			this.labelLocalPort.Size = new System.Drawing.Size(120, 20);
			this.labelLocalPort.Text = "Local port";
			// 
			// textBoxLocalPort
			// 
			this.textBoxLocalPort.Location = new System.Drawing.Point(140, 12);
			this.textBoxLocalPort.Name = "textBoxLocalPort";
			this.textBoxLocalPort.Size = new System.Drawing.Size(150, 20);
			// 
			// labelRemoteIpAddress
			// 
			this.labelRemoteIpAddress.Location = new System.Drawing.Point(12, 45);
			this.labelRemoteIpAddress.Name = "labelRemoteIpAddress";
			this.labelRemoteIpAddress.Size = new System.Drawing.Size(120, 20);
			this.labelRemoteIpAddress.Text = "Remote IP address";
			// 
			// textBoxRemoteIpAddress
			// 
			this.textBoxRemoteIpAddress.Location = new System.Drawing.Point(140, 42);
			this.textBoxRemoteIpAddress.Name = "textBoxRemoteIpAddress";
			this.textBoxRemoteIpAddress.Size = new System.Drawing.Size(150, 20);
			// 
			// labelRemotePort
			// 
			this.labelRemotePort.Location = new System.Drawing.Point(12, 75);
			this.labelRemotePort.Name = "labelRemotePort";
			this.labelRemotePort.Size = new System.Drawing.Size(120, 20);
			this.labelRemotePort.Text = "Remote port";
			// 
			// textBoxRemotePort
			// 
			this.textBoxRemotePort.Location = new System.Drawing.Point(140, 72);
			this.textBoxRemotePort.Name = "textBoxRemotePort";
			this.textBoxRemotePort.Size = new System.Drawing.Size(150, 20);
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(12, 110);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(65, 23);
			this.OK.Text = "OK";
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(83, 110);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(65, 23);
			this.Cancel.Text = "Cancel";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// buttonApply
			// 
			this.buttonApply.Enabled = false;
			this.buttonApply.Location = new System.Drawing.Point(154, 110);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(65, 23);
			this.buttonApply.Text = "Apply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(225, 110);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(65, 23);
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// LanPortSetupForm
			// 
			this.AcceptButton = this.OK;
			this.CancelButton = this.Cancel;
			this.ClientSize = new System.Drawing.Size(304, 145);
			this.Controls.Add(this.labelLocalPort);
			this.Controls.Add(this.textBoxLocalPort);
			this.Controls.Add(this.labelRemoteIpAddress);
			this.Controls.Add(this.textBoxRemoteIpAddress);
			this.Controls.Add(this.labelRemotePort);
			this.Controls.Add(this.textBoxRemotePort);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.buttonHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LanPortSetupForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "LAN Port Setup";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.LanPortSetupForm_Closing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void InitializeParameters(string port, string serverApplication, object parameterServer)
		{
			paramSet = new ParameterProxySet(parameterServer);

			// For port "Lan Port 1" this gives the sensor IO control segment, then the port
			// provider segment, then "Lan Port 1/", to which LocalPort, RemoteIpAddress or
			// RemotePort is appended.
			string portPrefix = EKText.SensorIOControlString + @"/" + EKText.PortProviderString + @"/" + port + @"/";

			paramSet.Add(localPort.Initialize(portPrefix + LocalPortString));
			paramSet.Add(remoteIpAddress.Initialize(portPrefix + RemoteIpAddressString));
			paramSet.Add(remotePort.Initialize(portPrefix + RemotePortString));

			localPort.Attach(textBoxLocalPort);
			remoteIpAddress.Attach(textBoxRemoteIpAddress);
			remotePort.Attach(textBoxRemotePort);

			// Subscribed before polling, so any state change the poll raises already reaches the
			// handler.
			paramSet.StateChanged += new StateChangeEventHandler(ParameterSetStateChanged);
			paramSet.PollValues(serverApplication);
		}

		private void TerminateParameters()
		{
			// A new delegate still unsubscribes, because delegate equality compares target and
			// method.
			paramSet.StateChanged -= new StateChangeEventHandler(ParameterSetStateChanged);
			paramSet.Terminate();
		}
		#endregion

		#region EVENT HANDLERS
		private void ParameterSetStateChanged(object sender, EventArgs e)
		{
			// Apply starts disabled and is enabled only while the set reports changes not yet
			// accepted.
			buttonApply.Enabled = (paramSet.HasChanges());
		}

		private void OK_Click(object sender, System.EventArgs e)
		{
			// Changes are accepted before Close, because Close leads to Closing, which terminates
			// the set.
			paramSet.AcceptChanges();
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			// AcceptChanges is not called, so edits since the last Apply are not accepted.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			paramSet.AcceptChanges();
			// HasChanges is read again after accepting instead of disabling Apply outright.
			buttonApply.Enabled = (paramSet.HasChanges());
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			if (helpManager != null)
			{
				helpManager.ShowHelp(this, "LanPortSetup");
			}
		}

		private void LanPortSetupForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// OK, Cancel and the window's own close all raise Closing, so the handler is always
			// removed and the set terminated.
			TerminateParameters();
		}
		#endregion
	}
}

/*
 * Edits the Ethernet output settings held as parameters on a parameter server: the local IP, a
 * remote IP split over four octet spinners, the remote port, the communication mode and an EK500
 * output flag. A host calls NotifyActiveSourceChanged (before Initialize, so its prefix is used
 * for subscription), then Initialize with a service provider array, then Activate, which restores
 * the window position, shows the form modally and terminates the parameter set once it closes.
 * Parameter values reach the controls through attached GUI parameters and value-change handlers,
 * and user edits go back through SetValue. ApplyChanges commits pending changes and raises a
 * reinitialize flag. Closing saves the window bounds and drops the handlers and service
 * references.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Lornevia.CommonAndInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.DataOutputManagement.Output
{
	/// <summary>
	/// Form for SounderController Ethernet Output.
	/// </summary>
	[ProgId("Lornevia.Output.EthernetOutputForm")]
	[GuidAttribute("A3F33292-03F9-46fa-B6EE-60A8A1FA904B")]
	[ComVisible(true)]
	public class EthernetOutputForm : Form, IFormControl, IDataSourceObserver
	{
		#region Members
		/// <summary>
		/// Passed on as the only item of the init array for the EK500 datagram dialog.
		/// </summary>
		private IComponentIntegrator integrator;
		private IParameterServerDN parameterServer;
		private IStructuredParameterStorage2 stateStorage;

		private IHelpMgr           helpManager;
		/// <summary>
		/// Read when InitializeParameters subscribes and when the datagram dialog is opened, so a
		/// later change only affects dialogs opened afterwards.
		/// </summary>
		private string serverApplicationPrefix = "Local";

		/// <summary>
		/// Holds every proxy below; HasChanges drives the Apply button and AcceptChanges commits
		/// all pending edits at once.
		/// </summary>
		private ParameterProxySet paramSet;
		/// <summary>
		/// Comma-separated address list that fills the local IP combo box; it lives under the
		/// remote command dispatcher path, not the Ethernet output path.
		/// </summary>
		private StringParameterProxy availableIPs		  = new StringParameterProxy();
		private GUIIntParameter	     remotePort		      = new GUIIntParameter();
		/// <summary>
		/// Dotted address string with no control attached; the four octet spinners mirror it
		/// through RemoteIPChanged and GetIPValue.
		/// </summary>
		private StringParameterProxy remoteIP			  = new StringParameterProxy();
		private GUIStringParameter   localIP			  = new GUIStringParameter();
		private IntParameterProxy    communicationMode    = new IntParameterProxy();
		/// <summary>
		/// Written with 1 after each commit that had changes.
		/// </summary>
		private IntParameterProxy    reinitializeCommunication = new IntParameterProxy();
		private GUIIntParameter	     enableEK500EthernetOutput = new GUIIntParameter();
		#endregion

		#region GUI Controls
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Button buttonEK500Datagram;
		private System.Windows.Forms.CheckBox checkBoxEnableEK500;
		private System.Windows.Forms.NumericUpDown numericUpDownTargetMask4;
		private System.Windows.Forms.NumericUpDown numericUpDownTargetMask3;
		private System.Windows.Forms.NumericUpDown numericUpDownTargetMask2;
		private System.Windows.Forms.NumericUpDown numericUpDownTargetMask1;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown numericUpDownRemotePort;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.ComboBox comboBoxCommunicationMode;
		private System.Windows.Forms.ComboBox comboBoxLocalIP;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;

		private System.Windows.Forms.Button buttonHelp;
		private System.ComponentModel.Container components=null;	


		#endregion

		#region Construction and initialization
		/// <summary>
		/// Class Constructor
		/// </summary>
		public EthernetOutputForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// ValueChanged writes the address only while a spinner has focus, so LostFocus also
			// rebuilds it for an edit that is committed as focus leaves.
			numericUpDownTargetMask4.LostFocus += new System.EventHandler(ipUpDownLostFocus); 
			numericUpDownTargetMask3.LostFocus += new System.EventHandler(ipUpDownLostFocus); 
			numericUpDownTargetMask2.LostFocus += new System.EventHandler(ipUpDownLostFocus); 
			numericUpDownTargetMask1.LostFocus += new System.EventHandler(ipUpDownLostFocus); 
		}

		/// <summary>
		/// Cleanup any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}


		/// <summary>
		/// Initializes the form controls
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EthernetOutputForm));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonEK500Datagram = new System.Windows.Forms.Button();
			this.checkBoxEnableEK500 = new System.Windows.Forms.CheckBox();
			this.numericUpDownTargetMask4 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownTargetMask3 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownTargetMask2 = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownTargetMask1 = new System.Windows.Forms.NumericUpDown();
			this.label8 = new System.Windows.Forms.Label();
			this.numericUpDownRemotePort = new System.Windows.Forms.NumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.comboBoxCommunicationMode = new System.Windows.Forms.ComboBox();
			this.comboBoxLocalIP = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.buttonHelp = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRemotePort)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			// 
			// buttonApply
			// 
			resources.ApplyResources(this.buttonApply, "buttonApply");
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonEK500Datagram
			// 
			resources.ApplyResources(this.buttonEK500Datagram, "buttonEK500Datagram");
			this.buttonEK500Datagram.Name = "buttonEK500Datagram";
			this.buttonEK500Datagram.Click += new System.EventHandler(this.buttonEK500Datagram_Click);
			// 
			// checkBoxEnableEK500
			// 
			resources.ApplyResources(this.checkBoxEnableEK500, "checkBoxEnableEK500");
			this.checkBoxEnableEK500.Name = "checkBoxEnableEK500";
			// 
			// numericUpDownTargetMask4
			// 
			this.numericUpDownTargetMask4.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.numericUpDownTargetMask4, "numericUpDownTargetMask4");
			this.numericUpDownTargetMask4.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask4.Name = "numericUpDownTargetMask4";
			this.numericUpDownTargetMask4.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask4.ValueChanged += new System.EventHandler(this.numericUpDownTargetMask4_ValueChanged);
			// 
			// numericUpDownTargetMask3
			// 
			this.numericUpDownTargetMask3.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.numericUpDownTargetMask3, "numericUpDownTargetMask3");
			this.numericUpDownTargetMask3.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask3.Name = "numericUpDownTargetMask3";
			this.numericUpDownTargetMask3.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask3.ValueChanged += new System.EventHandler(this.numericUpDownTargetMask3_ValueChanged);
			// 
			// numericUpDownTargetMask2
			// 
			this.numericUpDownTargetMask2.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.numericUpDownTargetMask2, "numericUpDownTargetMask2");
			this.numericUpDownTargetMask2.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask2.Name = "numericUpDownTargetMask2";
			this.numericUpDownTargetMask2.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask2.ValueChanged += new System.EventHandler(this.numericUpDownTargetMask2_ValueChanged);
			// 
			// numericUpDownTargetMask1
			// 
			this.numericUpDownTargetMask1.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.numericUpDownTargetMask1, "numericUpDownTargetMask1");
			this.numericUpDownTargetMask1.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask1.Name = "numericUpDownTargetMask1";
			this.numericUpDownTargetMask1.Value = new decimal(new int[] {
            255,
            0,
            0,
            0});
			this.numericUpDownTargetMask1.ValueChanged += new System.EventHandler(this.numericUpDownTargetMask1_ValueChanged);
			// 
			// label8
			// 
			resources.ApplyResources(this.label8, "label8");
			this.label8.Name = "label8";
			// 
			// numericUpDownRemotePort
			// 
			resources.ApplyResources(this.numericUpDownRemotePort, "numericUpDownRemotePort");
			this.numericUpDownRemotePort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numericUpDownRemotePort.Name = "numericUpDownRemotePort";
			// 
			// label6
			// 
			resources.ApplyResources(this.label6, "label6");
			this.label6.Name = "label6";
			// 
			// comboBoxCommunicationMode
			// 
			this.comboBoxCommunicationMode.ForeColor = System.Drawing.SystemColors.WindowText;
			this.comboBoxCommunicationMode.Items.AddRange(new object[] {
            resources.GetString("comboBoxCommunicationMode.Items"),
            resources.GetString("comboBoxCommunicationMode.Items1")});
			resources.ApplyResources(this.comboBoxCommunicationMode, "comboBoxCommunicationMode");
			this.comboBoxCommunicationMode.Name = "comboBoxCommunicationMode";
			this.comboBoxCommunicationMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxCommunicationMode_SelectedIndexChanged);
			// 
			// comboBoxLocalIP
			// 
			resources.ApplyResources(this.comboBoxLocalIP, "comboBoxLocalIP");
			this.comboBoxLocalIP.Name = "comboBoxLocalIP";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label7
			// 
			resources.ApplyResources(this.label7, "label7");
			this.label7.Name = "label7";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.numericUpDownTargetMask3);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.numericUpDownTargetMask2);
			this.groupBox1.Controls.Add(this.numericUpDownTargetMask1);
			this.groupBox1.Controls.Add(this.comboBoxCommunicationMode);
			this.groupBox1.Controls.Add(this.label8);
			this.groupBox1.Controls.Add(this.numericUpDownRemotePort);
			this.groupBox1.Controls.Add(this.numericUpDownTargetMask4);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.comboBoxLocalIP);
			this.groupBox1.Controls.Add(this.label3);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// buttonHelp
			// 
			resources.ApplyResources(this.buttonHelp, "buttonHelp");
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// EthernetOutputForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.checkBoxEnableEK500);
			this.Controls.Add(this.buttonEK500Datagram);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonApply);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EthernetOutputForm";
			this.ShowInTaskbar = false;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.EthernetOutputForm_Closing);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTargetMask1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownRemotePort)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Interface Functions
		/// <summary>
		/// Notification that an new application has been given focus.
		/// Implementation of the IDataSourceObserver interface.
		/// </summary>
		/// <param name="bstrServerApplication">The new server application.</param>
		public void NotifyActiveSourceChanged(string bstrServerApplication)
		{
			// Only stored here; it takes effect at the next subscription in InitializeParameters
			// and when the datagram dialog is opened.
			serverApplicationPrefix = bstrServerApplication;
		}
	

		/// <summary>
		/// p is an object array: item 0 is the service provider, item 1 (optional) the state
		/// storage for the window position. Locates the services and subscribes the form's
		/// parameters; every exception is swallowed, as in Activate.
		/// </summary>
		public void Initialize(object p)
		{
			try
			{
				// If p is not an object array, handle is null and the next line throws into the
				// catch, leaving every service and paramSet unset.
				object[] handle = p as object[];

				ServiceLocator locator = new ServiceLocator(handle[0]);

				integrator = locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;
				parameterServer = locator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
				helpManager = locator.LocateService(typeof(IHelpMgr)) as IHelpMgr;

				// A second item is optional; without it Activate skips restoring the position and
				// Closing skips saving it.
				if (handle.Length > 1)
				{
					stateStorage = handle[1] as IStructuredParameterStorage2;
				}

				InitializeParameters(parameterServer);
			}
			catch (Exception)
			{
				System.Diagnostics.Debug.WriteLine("Exception caught in EthernetOutputForm::Initialize");
			}
		}

		/// <summary>
		/// Activates the form
		/// </summary>
		/// <param name="lModeless">Modal or modeless activation</param>
		public uint Activate(int lModeless)
		{
			try 
			{			
				// Load this component(forms) state
				if (stateStorage != null)
				{
					LoadState(stateStorage, false, null);
				}
				
				// Show this form as a dialog
				ShowDialog();

				// ShowDialog blocks until the form closes, so by this point the Closing handler
				// has already saved state and released handlers and services.
				TerminateParameters();
			}	
			catch (Exception)
			{
				// No external error handling available
				System.Diagnostics.Debug.WriteLine("Exception caught in EthernetOutputForm::Activate");
			}

			// lModeless is not read; the form is always shown modally and 0 is returned even after
			// an exception.
			return 0;
		}

		/// <summary>
		/// Restore the last given size and position
		/// </summary>
		/// <param name="pUnkStateContext">Persistency holder</param>
		/// <param name="bPartialLoad">Support for wizards(Whole load or partial)</param>
		/// <param name="pIUnkClientsEnum">Support for wizards</param>
		public void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum)
		{
			try
			{
				// Replaces the stored state storage, so a later close saves to whichever context
				// was loaded last.
				this.stateStorage = pUnkStateContext as IStructuredParameterStorage2;

				ParamStg state = new ParamStg(pUnkStateContext);

				// Update form postition
				int top    = state.GetLongValue("Top",    this.Bounds.Top);
				int left   = state.GetLongValue("Left",   this.Bounds.Left);
				int height = state.GetLongValue("Height", this.Bounds.Height);
				int width  = state.GetLongValue("Width",  this.Bounds.Width);
				// The stored size is read but then overwritten, so only the position is restored;
				// with stored Left 100 and Top 50 and a current size of 400x300 the call is
				// SetBounds(100, 50, 400, 300).
				height = this.Bounds.Height;
				width  = this.Bounds.Width;

				this.SetBounds(left, top, width, height);
			}	
			catch (Exception)
			{
				// No external error handling available
				System.Diagnostics.Debug.WriteLine("Exception caught in EthernetOutputForm::LoadState");
			}
			
		}

		/// <summary>
		/// Persist the last given size and position
		/// </summary>
		/// <param name="pUnkStateContext">Persistency holder</param>
		/// <param name="bPartialSave">Support for wizards(Whole load or partial)</param>
		/// <param name="pIUnkClientsEnum">Support for wizards</param>
		public void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum)
		{
			try
			{
				this.stateStorage = pUnkStateContext as IStructuredParameterStorage2;

				ParamStg state = new ParamStg(pUnkStateContext);

				// All four bounds are written, although LoadState uses only Top and Left.
				state.SetLongValue("Top",    this.Bounds.Top);
				state.SetLongValue("Left",   this.Bounds.Left);
				state.SetLongValue("Height", this.Bounds.Height);
				state.SetLongValue("Width",  this.Bounds.Width);
			}
			catch (Exception)
			{
				// No external error handling available
				System.Diagnostics.Debug.WriteLine("Exception caught in EthernetOutputForm::SaveState");
			}			
		}


		#endregion

		#region Private interface implementation

		private void InitializeParameters(object srv)
		{
			paramSet = new ParameterProxySet(srv);

			// Base path ending in a slash; each proxy below appends its own name to it.
			string path = EKText.SounderOutputManagerString + "/"+EKText.EthernetOutputString+"/";

			paramSet.Add( availableIPs.Initialize( EKText.RemoteCommandDispatcherString + "/" + EKText.AvailableIPAddressesString ) );
			availableIPs.ValueChangeEvent += new ValueChangeEventHandler(this.AvailableIPAddressesChanged);
			availableIPs.ParentForm = this;

			paramSet.Add( reinitializeCommunication.Initialize( path + EKText.ReinitializeCommunicationString ) );
			paramSet.Add( remotePort.Initialize( path + EKText.DestPortString ) );
			paramSet.Add( remoteIP.Initialize( path + EKText.DestIPAddressString ) );
			paramSet.Add( localIP.Initialize( path + EKText.LocalIPAddressString ) );
			paramSet.Add( communicationMode.Initialize( path + EKText.CommunicationModeString ) );
			paramSet.Add( enableEK500EthernetOutput.Initialize( path + EKText.EnableEK500EthernetOutputString) );

			// Only these three proxies are bound to controls; mode and remote IP are kept in step
			// by handlers, and reinitialize has no control.
			remotePort.Attach(numericUpDownRemotePort);
			localIP.Attach(comboBoxLocalIP);
			enableEK500EthernetOutput.Attach(checkBoxEnableEK500);

			communicationMode.ValueChangeEvent += new ValueChangeEventHandler(CommunicationModeChanged);
			communicationMode.ParentForm = this;

			remoteIP.ValueChangeEvent += new ValueChangeEventHandler(RemoteIPChanged);
			remoteIP.ParentForm = this;

			// Lets the Apply button follow whether the set holds uncommitted changes.
			paramSet.StateChanged += new StateChangeEventHandler(ParameterSetStateChanged);

			// Done last, so every handler and control binding is in place before any value
			// arrives.
			paramSet.Subscribe( serverApplicationPrefix );
		}


		private void TerminateParameters()
		{
			// Removing with a new delegate works because delegates for the same target and method
			// compare equal.
			paramSet.StateChanged -= new StateChangeEventHandler(ParameterSetStateChanged);
			paramSet.Terminate();
		}


		private void ReleaseServices()
		{
			// Called from Closing; it unhooks handlers and clears references but leaves paramSet
			// for TerminateParameters in Activate.
			availableIPs.ValueChangeEvent -= new ValueChangeEventHandler(AvailableIPAddressesChanged);
			availableIPs.ParentForm = null;

			communicationMode.ValueChangeEvent -= new ValueChangeEventHandler(CommunicationModeChanged);
			communicationMode.ParentForm = null;

			remoteIP.ValueChangeEvent -= new ValueChangeEventHandler(RemoteIPChanged);
			remoteIP.ParentForm = null;

			integrator = null;
			parameterServer = null;
			stateStorage = null;
			helpManager	= null;
		}

		private void GetIPValue()
		{
			string ip = numericUpDownTargetMask1.Value.ToString();
			ip += ".";
			ip += numericUpDownTargetMask2.Value.ToString();
			ip += ".";
			ip += numericUpDownTargetMask3.Value.ToString();
			ip += ".";
			ip += numericUpDownTargetMask4.Value.ToString();

			remoteIP.SetValue(ip); //saves it in the parameter storage
		}
		#endregion 

		#region Event handlers for Parameters
		/// <summary>
		/// Event handler for the AvailableIPAddressesChanged event.
		/// </summary>
		public void AvailableIPAddressesChanged(Object sender,ValueChangeEventArgs args)
		{
			string[] IPs = args.parameterValue.ToString().Split(',');
			foreach(string entry in IPs)
			{
				this.comboBoxLocalIP.Items.Add(entry);
			}

		}


		/// <summary>
		/// Called every time the state of the parameter set changes.
		/// </summary>
		private void ParameterSetStateChanged(Object sender,EventArgs e)
		{
			// Enabled only while the set reports pending changes.
			buttonApply.Enabled = paramSet.HasChanges();
		}


		private void CommunicationModeChanged(Object sender, ValueChangeEventArgs e)
		{
			// The value is used directly as the combo index, and the combo holds two items;
			// changing the index fires SelectedIndexChanged, which writes the same value back
			// through SetValue.
			comboBoxCommunicationMode.SelectedIndex = (int)e.parameterValue;
		}


		private void RemoteIPChanged(Object sender, ValueChangeEventArgs e)
		{
			try
			{
				string ip = e.parameterValue.ToString();
				// An empty address leaves the spinners as they are.
				if( ip == string.Empty )
					return;

				// Fewer than four parts, a non-number or a value above 255 throws into the silent
				// catch, leaving earlier octets updated; "10.0.x.1" sets only the first two. The
				// spinners are not focused here, so their ValueChanged handlers do not write the
				// address back.
				string[] ipItems = ip.Split('.');
				numericUpDownTargetMask1.Value = int.Parse(ipItems[0]);
				numericUpDownTargetMask2.Value = int.Parse(ipItems[1]);
				numericUpDownTargetMask3.Value = int.Parse(ipItems[2]); 
				numericUpDownTargetMask4.Value = int.Parse(ipItems[3]); 
			}
			catch (Exception) {}
		}

		#endregion

		#region Event handlers for controls

		private void ApplyChanges()
		{
			// Commit comes first, then the flag is raised; with no changes nothing is written.
			if(paramSet.HasChanges())
			{
				paramSet.AcceptChanges();
				reinitializeCommunication.Set(1);
			}
		}

		/// <summary>
		/// Applies the changes and terminates the form
		/// </summary>
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			ApplyChanges();

			// Close raises Closing, which saves state and releases services.
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Terminates the form without applying the changes.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Applies the changes and disables the Apply button.
		/// </summary>
		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			ApplyChanges();
			// Re-queried after the commit, so the button is normally disabled again.
			buttonApply.Enabled = paramSet.HasChanges();
		}

		/// <summary>
		/// Shows the form's help topic
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// No help is shown when the help service was not found during Initialize.
			if(helpManager != null)
				helpManager.ShowHelp(this,"xxx_ethernet_output.html");
		}

		private void comboBoxCommunicationMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			communicationMode.SetValue( comboBoxCommunicationMode.SelectedIndex);
		}

		private void numericUpDownTargetMask1_ValueChanged(object sender, System.EventArgs e)
		{
			// The focus check keeps programmatic updates from RemoteIPChanged from writing the
			// address back; only user edits do.
			if(numericUpDownTargetMask1.Focused)
				GetIPValue();
		}

		private void numericUpDownTargetMask2_ValueChanged(object sender, System.EventArgs e)
		{
			if(numericUpDownTargetMask2.Focused)
				GetIPValue();
		}

		private void numericUpDownTargetMask3_ValueChanged(object sender, System.EventArgs e)
		{
			if(numericUpDownTargetMask3.Focused)
				GetIPValue();
		}

		private void numericUpDownTargetMask4_ValueChanged(object sender, System.EventArgs e)
		{
			if(numericUpDownTargetMask4.Focused)
				GetIPValue();
		}

		private void ipUpDownLostFocus(Object sender, EventArgs e)
		{
			GetIPValue();
		}
		#endregion

		private void buttonEK500Datagram_Click(object sender, System.EventArgs e)
		{
			// The array carries the integrator as its only item, with no state storage entry.
			object[] initParameters = new object[1];
			initParameters[0] = this.integrator;

			EK500DatagramForm dialog = new EK500DatagramForm();

			// The prefix is set before Initialize, following the order this form needs for its own
			// subscription.
			dialog.NotifyActiveSourceChanged(serverApplicationPrefix);
			dialog.Initialize(initParameters);

			dialog.ShowDialog();
		}

		private void EthernetOutputForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Store this component(forms) state
			if (stateStorage != null)
			{
				// Must run before ReleaseServices, which clears stateStorage.
				SaveState(stateStorage, false, null);
			}
		
			ReleaseServices();
		}
	}
}

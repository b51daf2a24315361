/*
 * Lets the user bring the serial ports a parameter server knows about into line with the COM ports
 * found on this machine. When services are acquired it subscribes to a comma-separated list of
 * port names. Each change to that list builds one port-number parameter per name and polls them.
 * Once they are valid, the known ports are listed and a background thread queries WMI for COM
 * ports, fills the detected list, enables Apply when the two sets differ and marks the search
 * complete. AcceptChanges then writes names to server execute parameters to delete or create
 * ports.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using System.Management;
using System.Threading;
using System.Runtime.InteropServices;

namespace Lornevia.SensorIoManagement.PortSetup
{
	[ComVisible(true), Guid("DDBDF164-279A-4738-B498-7863C4E815FB"), ProgId("Lornevia.PortSetup.SerialPortSearchForm")]
	public class SerialPortSearchForm : BaseForm
	{
		/// <summary>
		/// Used both as the data source of the execute parameters and as the subscription and poll
		/// target.
		/// </summary>
		string serverApplicationPrefix = "Local";

		StringParameterProxy availableSerialPorts = new StringParameterProxy();
		StringParameterProxy execute_CreateSerialPort = new StringParameterProxy();
		StringParameterProxy execute_DeleteSerialPort = new StringParameterProxy();
		ParameterProxySet paramSet;

		const string AvailableSerialPortsString = "AvailableSerialPorts";
		
		/// <summary>
		/// Pairs a server-side port name (serialPort, used in the parameter path) with a parameter
		/// whose value is that port's COM number, which is what gets compared with detected ports.
		/// </summary>
		private class SerialPortNoParameter : StringParameterProxy
		{
			public string serialPort;

			public SerialPortNoParameter() : base()
			{
			
			}
		}

		ParameterProxySet paramSetPorts;
		private System.Windows.Forms.Label label1;

		
		private System.Windows.Forms.ListBox listBoxDetectedComPorts;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox listBoxExistingPorts;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Filled only by the search thread. The volatile flag below lets the UI thread see when
		/// the list is complete.
		/// </summary>
		ArrayList detectedComPorts = new ArrayList();
		volatile bool serialPortSearchCompleted = false;

		public SerialPortSearchForm()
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SerialPortSearchForm));
			this.label1 = new System.Windows.Forms.Label();
			this.listBoxDetectedComPorts = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.listBoxExistingPorts = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// ButtonHelp
			// 
			resources.ApplyResources(this.ButtonHelp, "ButtonHelp");
			// 
			// ButtonCancel
			// 
			resources.ApplyResources(this.ButtonCancel, "ButtonCancel");
			// 
			// ButtonApply
			// 
			resources.ApplyResources(this.ButtonApply, "ButtonApply");
			// 
			// ButtonOk
			// 
			resources.ApplyResources(this.ButtonOk, "ButtonOk");
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// listBoxDetectedComPorts
			// 
			resources.ApplyResources(this.listBoxDetectedComPorts, "listBoxDetectedComPorts");
			this.listBoxDetectedComPorts.Name = "listBoxDetectedComPorts";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// listBoxExistingPorts
			// 
			resources.ApplyResources(this.listBoxExistingPorts, "listBoxExistingPorts");
			this.listBoxExistingPorts.Name = "listBoxExistingPorts";
			// 
			// SerialPortSearchForm
			// 
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.listBoxExistingPorts);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.listBoxDetectedComPorts);
			this.Controls.Add(this.label1);
			this.Name = "SerialPortSearchForm";
			this.ShowInTaskbar = false;
			this.Controls.SetChildIndex(this.ButtonHelp, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.listBoxDetectedComPorts, 0);
			this.Controls.SetChildIndex(this.label2, 0);
			this.Controls.SetChildIndex(this.ButtonCancel, 0);
			this.Controls.SetChildIndex(this.ButtonApply, 0);
			this.Controls.SetChildIndex(this.ButtonOk, 0);
			this.Controls.SetChildIndex(this.listBoxExistingPorts, 0);
			this.ResumeLayout(false);
		}
#endregion

		#region Overide Forms
		protected override void AcquireServices(ServiceLocator loc, object[] parameters)
		{
			// Initialize the parameters
			InitializeParameters(ParameterServer);
		}

		protected override void ReleaseServices()
		{
			// Terminate the parameters
			TerminateParameters();
		}

		/// <summary>
		/// Returns false in every path and does nothing until the search has finished. Known ports
		/// are matched by value, but deletion is keyed by server name. Example: server name "Port1"
		/// holds "COM3" and only COM4 is detected, so it calls DeletePort("Port1") and then
		/// CreatePort("COM4").
		/// </summary>
		protected override bool AcceptChanges()
		{
			if (paramSetPorts == null || !serialPortSearchCompleted)
				return false;
			// Remove ports that are no longer present on the pc
			ArrayList portsToRemove = new ArrayList();
			foreach (SerialPortNoParameter param in paramSetPorts.Parameters)
			{
				bool exist=false;
				foreach (string port in detectedComPorts)
				{
					if (port==param.GetValue())
					{
						exist=true;
						break;
					}
				}
				if (!exist)
				{
					portsToRemove.Add(param.serialPort);
				}
			}
			// Add ports
			ArrayList portsToAdd = new ArrayList();
			foreach (string port in detectedComPorts)
			{
				bool exist=false;
				foreach (SerialPortNoParameter param in paramSetPorts.Parameters)
				{
					if (port==param.GetValue())
					{
						exist=true;
						break;
					}
				}
				if (!exist)
				{
					portsToAdd.Add(port);
				}
			}

			// All deletions are issued before any creations.
			foreach (string port in portsToRemove)
			{
				DeletePort(port);
			}
			foreach (string port in portsToAdd)
			{
				CreatePort(port);
			}
			return false;
		}




		#endregion
		#region INTERNAL METHODS
		private void InitializeParameters (object srv)
		{
			paramSet = new ParameterProxySet(srv);

			// Available Serial Ports
			paramSet.Add(availableSerialPorts.Initialize(
				EKText.SensorIOControlString + @"/"
				+ EKText.PortProviderString + @"/" + AvailableSerialPortsString));

			// Create SerialPort
			execute_CreateSerialPort.Initialize(
				EKText.SensorIOControlString + @"/"
				+ EKText.PortProviderString + @"/Execute_CreateSerialPort");
			// The execute parameters are not added to paramSet, so they get no subscription. They
			// are only written through Set, which needs the data source and server set here.
			execute_CreateSerialPort.DataSource = serverApplicationPrefix;
			execute_CreateSerialPort.Server = srv;

			// Delete SerialPort
			execute_DeleteSerialPort.Initialize(
				EKText.SensorIOControlString + @"/"
				+ EKText.PortProviderString + @"/Execute_DeleteSerialPort");
			execute_DeleteSerialPort.DataSource = serverApplicationPrefix;
			execute_DeleteSerialPort.Server = srv;

			// Attached before Subscribe, so any value the subscription delivers reaches the
			// handler.
			availableSerialPorts.ValueChangeEvent	+= new ValueChangeEventHandler(AvailableSerialPortsChanged);
			paramSet.Subscribe(serverApplicationPrefix);
		}

		private void TerminateParameters ()
		{
			paramSet.Terminate();
			// paramSetPorts exists only after a port list has arrived.
			if (paramSetPorts!=null)
				paramSetPorts.Terminate();
		}

		private void CreatePort(string port)
		{
			// Null or empty names are ignored.
			if (port!=null && port.Length > 0)
			{
				execute_CreateSerialPort.Set(port);
			}
		}
		private void DeletePort(string port)
		{
			if (port!=null && port.Length > 0)
			{
				execute_DeleteSerialPort.Set(port);
			}
		}

		

		public void AvailableSerialPortsChanged(object sender, ValueChangeEventArgs args)
		{
			// On a parameter error the current port set is kept unchanged.
			if (args.changeType==ChangeType.PARAMETER_ERROR)
			{
				return;
			}

			// AvailableSerialPorts
			string[] portNames = null;
			if (args.parameterValue!=null)
			{
				// "A,B" gives two names. An empty string gives one empty name, which still passes
				// the length check below.
				portNames = args.parameterValue.ToString().Split(',');
			}

			if (portNames!=null && portNames.Length > 0)
			{
				if (paramSetPorts==null)
				{
					paramSetPorts = new ParameterProxySet(ParameterServer);
				}
				else
				{
					// The previous set is terminated and replaced, so parameters and handlers from
					// an older list stop reporting.
					paramSetPorts.Terminate();
					paramSetPorts = null;
					paramSetPorts = new ParameterProxySet(ParameterServer);
				}
				
				// Cleared here, but SerialPortNoChanged only appends, so the list is rebuilt from
				// the new set.
				listBoxExistingPorts.Items.Clear();

				foreach (string serialPort in portNames)
				{
					SerialPortNoParameter port = new SerialPortNoParameter();
					port.serialPort = serialPort;

					// The path ends in "<name>/PortNo", one parameter per server port name.
					paramSetPorts.Add(port.Initialize(
						EKText.SensorIOControlString + @"/" + EKText.PortProviderString + @"/" + serialPort + @"/" + "PortNo"));
				}
			
				paramSetPorts.ParameterChanged += new ParameterChangeEventHandler(SerialPortNoChanged);

				// Polling fetches the values, which raises SerialPortNoChanged.
				paramSetPorts.PollValues(serverApplicationPrefix);
				
			}
			
		}

		public void SerialPortNoChanged(object sender, ParameterChangeEventArgs args)
		{
			// Nothing happens until every port parameter holds a valid value.
			if(paramSetPorts.IsValid())
			{
				foreach (SerialPortNoParameter pNP in paramSetPorts.Parameters)
				{
					listBoxExistingPorts.Items.Add(pNP.serialPort + " (" + pNP.GetValue() + ")" );
				}
				// The search starts only while nothing has been detected. If it found no ports,
				// the next change can start another one.
				if (detectedComPorts.Count == 0)
				{
					serialPortSearchCompleted = false;
					// WMI enumeration runs off the UI thread at reduced priority, so the form
					// stays responsive.
					Thread thr = new Thread(new ThreadStart(SerialPortSearchThread));
					thr.Name = "SerialPortSearchThread";

					thr.Priority = ThreadPriority.BelowNormal;
					thr.Start();
				}
			}
		}
		private void SerialPortSearchThread()
		{
			try
			{
				ManagementClass managementClass = new ManagementClass("Win32_SerialPort");
				foreach (ManagementObject m in managementClass.GetInstances()) 
				{
					// Win32_SerialPort reports names such as "COM1" in DeviceID.
					string deviceId = m["DeviceID"].ToString();
					detectedComPorts.Add(deviceId);
					// Invoke blocks until the UI thread has added the item, because list boxes may
					// only be touched on that thread.
					listBoxDetectedComPorts.Invoke((MethodInvoker)delegate { listBoxDetectedComPorts.Items.Add(deviceId); });
				}
				managementClass = new ManagementClass("Win32_PnPEntity");
				foreach (ManagementObject m in managementClass.GetInstances()) 
				{
					string strDevId = m["DeviceID"].ToString();
					// Covers USB plug-and-play devices of a fixed device class whose display name
					// contains "COM".
					if (strDevId.StartsWith("USB"))
					{
						string classGuid =m["ClassGuid"].ToString();
						if (classGuid == "{4D36E978-E325-11CE-BFC1-08002BE10318}")
						{
							string strName = m["Name"].ToString();
							int posCom = strName.IndexOf("COM");
							if (posCom != -1)
							{
								string strPort = "COM";
								// Collects the digits after "COM": "USB Serial Port (COM12)" gives
								// "COM12". If no digit follows, it gives just "COM".
								for (int n = posCom+3; n < strName.Length; n++)
								{
									if (strName[n] < '0' || strName[n] > '9')
									{
										break;
									}
									strPort += strName[n];
								}
								detectedComPorts.Add(strPort);
								listBoxDetectedComPorts.Invoke((MethodInvoker)delegate { listBoxDetectedComPorts.Items.Add(strPort); });
							}
						}
					}
				}

				// New Ports detected
				foreach (string port in detectedComPorts)
				{
					bool exist=false;
					foreach (SerialPortNoParameter param in paramSetPorts.Parameters)
					{
						if (port==param.GetValue())
						{
							exist=true;
							break;
						}
					}
					if (!exist)
					{
						ButtonApply.Invoke((MethodInvoker)delegate { ButtonApply.Enabled=true; });
					}
				}
				// Ports removed
				foreach (SerialPortNoParameter param in paramSetPorts.Parameters)
				{
					bool exist=false;
					foreach (string port in detectedComPorts)
					{
						if (port==param.GetValue())
						{
							exist=true;
							break;
						}
					}
					if (!exist)
					{
						ButtonApply.Invoke((MethodInvoker)delegate { ButtonApply.Enabled=true; });
					}
				}
				// Set only when both queries and comparisons succeed. If an exception occurs the
				// flag stays false, and AcceptChanges makes no changes.
				serialPortSearchCompleted = true;
			}
			catch(Exception ex)
			{
				// A failure is only logged, so the detected list may be left partly filled.
				MsgLog.LogDebugMessage(ex.Message);
			}
		}

		#endregion

	}
}

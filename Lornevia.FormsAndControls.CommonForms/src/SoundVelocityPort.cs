/*
 * Lets the user choose which hardware port the PortNo parameter of the AML sensor entry uses, and
 * open a serial or LAN setup dialog for the chosen port. AcquireServices builds a subscribed
 * parameter set that holds the available ports, the available sensors and the selected port, and
 * binds the selected port to the combo box. The port and sensor lists arrive through change events
 * that are moved onto the UI thread. The sensor list is turned into a separate, polled set of each
 * sensor's PortNo. On accept, a changed port is checked against its current protocol and against
 * other sensors that use it, then forced to Ascii and committed.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using Lornevia.SensorIoManagement.PortSetup;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

#endregion

namespace Lornevia.FormsAndControls.CommonForms
{
   /// <summary>
   /// Summary description for SoundVelocityPort.
   /// </summary>
   public class SoundVelocityPort : BaseForm, IDataSourceObserver
   {
      public SoundVelocityPort()
      {
         //
         // Required for Windows Form Designer support
         //
         InitializeComponent();
         HelpId = "SoundVelocityPort";
      }

      /// <summary>
      /// Name of the server application that parameters are subscribed and polled on. It is "Local"
      /// until NotifyActiveSourceChanged replaces it, and a new value only affects subscriptions,
      /// polls and setup forms started afterwards.
      /// </summary>
      string serverApplicationPrefix = "Local";

      /// <summary>
      /// Subscribed set holding availablePorts, availableSensors and soundVelocityPort. Its change
      /// state drives the Apply button, and its AcceptChanges commits the port selection.
      /// </summary>
      ParameterProxySet    serverParamSet;
      GUIStringParameter   soundVelocityPort = new GUIStringParameter();
      StringParameterProxy availablePorts    = new StringParameterProxy();
      StringParameterProxy availableSensors  = new StringParameterProxy();
      string[]             availablePortsList;
      /// <summary>
      /// Protocol of the currently selected hardware port. It is never added to a set;
      /// soundVelocityPort_ValueChangeEvent repoints and polls it, and isPortChangeOK reads it.
      /// </summary>
      StringParameterProxy portProtocol      = new StringParameterProxy();
      /// <summary>
      /// Holds one SensorPortParameter per available sensor and is rebuilt on every sensor-list
      /// change. It is null until the first change, and is used only to find which sensors already
      /// hold a port.
      /// </summary>
      ParameterProxySet    paramSetSensorPorts;
      /// <summary>
      /// Port-number proxy that also keeps the name of the sensor it belongs to, so a conflict can
      /// be reported and released by sensor name.
      /// </summary>
      private class SensorPortParameter : StringParameterProxy
      {
         public string sensor;
      }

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

      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundVelocityPort));
         this.comboBoxSoundVelocityPort = new System.Windows.Forms.ComboBox();
         this.labelSoundVelocityPort = new System.Windows.Forms.Label();
         this.buttonPortSetup = new System.Windows.Forms.Button();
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
         // comboBoxSoundVelocityPort
         // 
         resources.ApplyResources(this.comboBoxSoundVelocityPort, "comboBoxSoundVelocityPort");
         this.comboBoxSoundVelocityPort.Items.AddRange(new object[] {
            resources.GetString("comboBoxSoundVelocityPort.Items")});
         this.comboBoxSoundVelocityPort.Name = "comboBoxSoundVelocityPort";
         // 
         // labelSoundVelocityPort
         // 
         resources.ApplyResources(this.labelSoundVelocityPort, "labelSoundVelocityPort");
         this.labelSoundVelocityPort.Name = "labelSoundVelocityPort";
         // 
         // buttonPortSetup
         // 
         resources.ApplyResources(this.buttonPortSetup, "buttonPortSetup");
         this.buttonPortSetup.Name = "buttonPortSetup";
         this.buttonPortSetup.Click += new System.EventHandler(this.buttonPortSetup_Click);
         // 
         // SoundVelocityPort
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.buttonPortSetup);
         this.Controls.Add(this.comboBoxSoundVelocityPort);
         this.Controls.Add(this.labelSoundVelocityPort);
         this.Name = "SoundVelocityPort";
         this.Controls.SetChildIndex(this.ButtonHelp, 0);
         this.Controls.SetChildIndex(this.ButtonCancel, 0);
         this.Controls.SetChildIndex(this.ButtonApply, 0);
         this.Controls.SetChildIndex(this.ButtonOk, 0);
         this.Controls.SetChildIndex(this.labelSoundVelocityPort, 0);
         this.Controls.SetChildIndex(this.comboBoxSoundVelocityPort, 0);
         this.Controls.SetChildIndex(this.buttonPortSetup, 0);
         this.ResumeLayout(false);
      }
      #endregion

      private System.ComponentModel.Container components = null;
      private System.Windows.Forms.ComboBox comboBoxSoundVelocityPort;
      private System.Windows.Forms.Label labelSoundVelocityPort;
      private System.Windows.Forms.Button buttonPortSetup;

      /// <summary>
      /// Chooses the setup dialog by the prefix of the port name. Names starting with "Serial" get
      /// the serial form and names starting with "Lan" get the LAN form. Anything else, such as
      /// "None", only shows a message box with the name as its caption. Both dialogs are modal and
      /// receive the current server application prefix.
      /// </summary>
      void PortSetupForm( string sPort )
      {
         if(sPort.StartsWith("Serial"))
         {
            SerialPortSetupForm oFrm = new SerialPortSetupForm(sPort, serverApplicationPrefix, Integrator);
            oFrm.ShowDialog();
         }
         else if(sPort.StartsWith("Lan"))
         {
            LanPortSetupForm oFrm = new LanPortSetupForm(sPort, serverApplicationPrefix, Integrator, true, false, null);
            oFrm.ShowDialog();
         }
         else
            MessageBox.Show("Invalid Port", sPort);            
      }

      void InitializeParameters(object srv)
      {
         string paramName = "AvailablePorts";
         string pathPrefix = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/";

         serverParamSet = new ParameterProxySet(srv);

         serverParamSet.Add(availablePorts.Initialize(pathPrefix + paramName));
         serverParamSet.Add(availableSensors.Initialize(EKText.SensorIOControlString + "/AvailableSensors"));

         serverParamSet.Add(soundVelocityPort.Initialize("SensorIOControl/Sensors/AML/PortNo"));

         soundVelocityPort.Attach(comboBoxSoundVelocityPort);

         soundVelocityPort.ValueChangeEvent += new
            ValueChangeEventHandler(this.soundVelocityPort_ValueChangeEvent);
         availablePorts.ValueChangeEvent += new
            ValueChangeEventHandler(this.availablePorts_ValueChangeEvent);
         availableSensors.ValueChangeEvent += new
            ValueChangeEventHandler(this.AvailableSensorsChanged);

         // All handlers are attached before Subscribe, so value changes raised once the set is
         // subscribed reach them.
         serverParamSet.StateChanged += new StateChangeEventHandler(this.serverParamSet_StateChanged);
         serverParamSet.Subscribe(serverApplicationPrefix);
      }      

      void soundVelocityPort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         // Only EDIT_ERROR changes refresh the protocol. The cached protocol is cleared first, so
         // it stays empty when the port is "None". Otherwise portProtocol is pointed at the port's
         // HWPortManager entry on the same server and data source, then polled. For example, port
         // "Serial2" polls SensorIOControl/HWPortManager/Serial2/Protocol.
         if (args.changeType == ChangeType.EDIT_ERROR)
         {
            portProtocol.SetValue("");
            if(soundVelocityPort.GetValue() != "None")
            {
               portProtocol.Server = soundVelocityPort.Server;
               portProtocol.DataSource = soundVelocityPort.DataSource;
               portProtocol.Path = "SensorIOControl/HWPortManager/" + soundVelocityPort.GetValue() + "/Protocol";
               portProtocol.PollValue();
            }
         }
      }

      /// <summary>
      /// Writes one value of the selected port's HWPortManager entry through a throwaway proxy and
      /// commits it at once, outside serverParamSet. Nothing is written while the selection is
      /// "None".
      /// </summary>
      void SetPortValue( string valueName, string val)
      {
         string activePort = soundVelocityPort.GetValue();
         if(activePort != "None")
         {
            StringParameterProxy param = new StringParameterProxy("SensorIOControl/HWPortManager/" + activePort + "/" + valueName);
            param.DataSource  = soundVelocityPort.DataSource;
            param.Server      = soundVelocityPort.Server;
            param.SetValue(val);
            param.AcceptChanges();
         }
      }

      // Check protocol conflicts, return true when done
      bool isPortChangeOK( string port, string protocol )
      {
         // The cached protocol is empty unless soundVelocityPort_ValueChangeEvent has polled it.
         // An empty value matches neither test below, so it falls through to the conflict check.
         string sProt = portProtocol.GetValue();

         // no change within the selected protocol, the port remains so it is OK
         if(sProt == protocol || sProt == "None")
            return true;

         string sBusyWith = null;
         // Collects every sensor whose polled PortNo equals the port, joined with commas. For
         // example, sensors A and B both on "Serial1" give "A,B". While no sensor set exists, no
         // conflict is found.
         if(paramSetSensorPorts != null)
         foreach(SensorPortParameter pr in paramSetSensorPorts.Parameters)
         {
            if(pr.GetValue() == port)
            {
               if(sBusyWith == null)
                  sBusyWith = pr.sensor;
               else
               {
                  sBusyWith += ",";
                  sBusyWith += pr.sensor;
               }
            }
         }
         // port not in use, OK
         if(sBusyWith == null)
            return true;

         string msg = port + " is already used by the following sensor(s):\r\n\r\n" + sBusyWith + "\r\n\r\n";
         msg += "Continue will release the port from the conflicting sensors(s)";
         // On OK the comma list is split back into names, and each conflicting sensor's PortNo is
         // set to "None" in serverParamSet, so the release is committed together with the new
         // selection. Cancel returns false, and the caller then discards the selection.
         if(DialogResult.OK == MessageBox.Show(this, msg, "Port protocol conflict", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning))
         {
            string[] sensors = sBusyWith.Split(new char[] {','});
            foreach(string sensor in sensors)
            {
               string sPath = EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + sensor + "/PortNo";
               serverParamSet.SetStr(sPath, "None");
            }
            return true;
         }
         return false;
      }

      public void AvailableSensorsChanged(object sender, ValueChangeEventArgs args)
      {
         // Invoke the parameter change on the main GUI thread if required
         if (InvokeRequired)
         {
            BeginInvoke(new ValueChangeEventHandler(this.AvailableSensorsChanged), new object[] { sender, args });
            return;
         }
         // The comma-separated value is rebuilt into a fresh set. The old set is terminated first,
         // then one PortNo proxy per sensor is added on ParameterServer. The set is polled once
         // rather than subscribed, so the port numbers are a snapshot taken at the time of the
         // sensor-list change.
         string[] sensors = args.parameterValue.ToString().Split(new char[] {','});
         if(sensors == null || sensors.Length == 0)
            return;

         if(paramSetSensorPorts != null)
         {
            paramSetSensorPorts.Terminate();
            paramSetSensorPorts = null;
         }
         paramSetSensorPorts = new ParameterProxySet(ParameterServer);

         foreach(string sensor in sensors)
         {
            SensorPortParameter pr = new SensorPortParameter();
            pr.sensor = sensor;
            paramSetSensorPorts.Add(pr.Initialize(EKText.SensorIOControlString + "/" + EKText.SensorProviderString + "/" + sensor + "/PortNo"));
         }
         paramSetSensorPorts.PollValues(serverApplicationPrefix);
      }

      protected override void AcquireServices(ServiceLocator locator, object[] parameters)
      {
         InitializeParameters(ParameterServer);
         base.AcquireServices( locator, parameters );
      }

      protected override void ReleaseServices()
      {
         // Detaches the list handlers and shuts down both parameter sets. The sensor set exists
         // only after a sensor-list change, hence the null check.
         availablePorts.ValueChangeEvent -= new
            ValueChangeEventHandler(this.availablePorts_ValueChangeEvent);
         availableSensors.ValueChangeEvent -= new
            ValueChangeEventHandler(this.AvailableSensorsChanged);

         serverParamSet.Unsubscribe();
         serverParamSet.Terminate();
         if(paramSetSensorPorts != null)
            paramSetSensorPorts.Terminate();
      }

      protected override bool AcceptChanges()
      {
         // The conflict check and the Ascii protocol write on the port come first. Only then does
         // serverParamSet commit the selection, together with any sensor releases made by
         // isPortChangeOK. If the user cancels the conflict dialog, the selection is rejected and
         // re-polled from the server, so the commit that follows carries no port change. The
         // method returns false on every path.
         if (soundVelocityPort.HasChanged())
         {
            if("None" != soundVelocityPort.GetValue())
            {
               if(isPortChangeOK(soundVelocityPort.GetValue(), "Ascii"))
               {
                  // ensure the protocol is Ascii
                  SetPortValue("Protocol", "Ascii");
               }
               else
               {
                  soundVelocityPort.RejectChanges();
                  soundVelocityPort.PollValue();
               }
            }
            serverParamSet.AcceptChanges();
         }

         return false;
      }

      public void NotifyActiveSourceChanged(string bstrServerApplication) 
      {
         serverApplicationPrefix = bstrServerApplication;
      } 

      /// <summary>
      /// Adds each port of the comma-separated list to the combo box on the UI thread. Items are
      /// appended to what the box already holds, because the box is not cleared first.
      /// </summary>
      void availablePorts_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         // Invoke the parameter change on the main GUI thread if required
         if (InvokeRequired)
         {
            BeginInvoke(new ValueChangeEventHandler(this.availablePorts_ValueChangeEvent), new object[] { sender, args });
            return;
         }

         // Separate the ports into a string array
         availablePortsList = args.parameterValue.ToString().Split(new char[] {','});

         if (availablePortsList != null)
         {
            for(int i = 0; i < availablePortsList.Length; i++)
            {
               comboBoxSoundVelocityPort.Items.Add(availablePortsList[i]);
            }
         }
      }
      /// <summary>
      /// Apply is enabled only while serverParamSet has pending changes.
      /// </summary>
      private void serverParamSet_StateChanged(object sender, System.EventArgs args) 
      {
         ButtonApply.Enabled = serverParamSet.HasChanges();
      }

      /// <summary>
      /// Show port setup form.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void buttonPortSetup_Click(object sender, System.EventArgs e)
      {
         // Uses the combo box text, so the dialog follows the port shown in the box even before
         // that port is applied.
         PortSetupForm( comboBoxSoundVelocityPort.Text );
      }
   }
}

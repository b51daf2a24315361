/*
 * Lets the user choose the serial port stored in the AcousticDeviceSynchroniser/SyncPort
 * parameter. AcquireServices builds a subscribed parameter set with the available ports and the
 * sync port, binds the sync port to the combo box, and hooks change events that run on the UI
 * thread. Only ports whose name starts with "Serial" are offered. The OK and Apply buttons both
 * commit the sync port directly when it has changed.
 */
#region "Using directives"

using System;
using System.ComponentModel;
using System.Text;

using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;

using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

#endregion

namespace Lornevia.FormsAndControls.CommonForms
{
   public class SynchronizeForm : BaseForm, IDataSourceObserver
   {
      /// <summary>
      /// Server application used by Subscribe. NotifyActiveSourceChanged replaces it, which only
      /// affects subscriptions made afterwards.
      /// </summary>
      string serverApplicationPrefix = "Local";

      /// <summary>
      /// Subscribed set of availablePorts and synchPort. Its change state drives the Apply button.
      /// </summary>
      ParameterProxySet   serverParamSet;
      GUIStringParameter  synchPort   = new GUIStringParameter();
      StringParameterProxy availablePorts = new StringParameterProxy();
      string[] availablePortsList;

      public SynchronizeForm()
      {
         InitializeComponent();
         HelpId="Synchronize";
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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SynchronizeForm));
         this.comboBoxSynchronizePort = new System.Windows.Forms.ComboBox();
         this.labelSynchronizePort = new System.Windows.Forms.Label();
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
         this.ButtonApply.Click += new System.EventHandler(this.buttonApply_Click);
         // 
         // ButtonOk
         // 
         resources.ApplyResources(this.ButtonOk, "ButtonOk");
         this.ButtonOk.Click += new System.EventHandler(this.buttonOK_Click);
         // 
         // comboBoxSynchronizePort
         // 
         resources.ApplyResources(this.comboBoxSynchronizePort, "comboBoxSynchronizePort");
         this.comboBoxSynchronizePort.Items.AddRange(new object[] {
            resources.GetString("comboBoxSynchronizePort.Items")});
         this.comboBoxSynchronizePort.Name = "comboBoxSynchronizePort";
         // 
         // labelSynchronizePort
         // 
         resources.ApplyResources(this.labelSynchronizePort, "labelSynchronizePort");
         this.labelSynchronizePort.Name = "labelSynchronizePort";
         // 
         // SynchronizeForm
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.comboBoxSynchronizePort);
         this.Controls.Add(this.labelSynchronizePort);
         this.Name = "SynchronizeForm";
         this.Controls.SetChildIndex(this.ButtonHelp, 0);
         this.Controls.SetChildIndex(this.ButtonCancel, 0);
         this.Controls.SetChildIndex(this.ButtonApply, 0);
         this.Controls.SetChildIndex(this.ButtonOk, 0);
         this.Controls.SetChildIndex(this.labelSynchronizePort, 0);
         this.Controls.SetChildIndex(this.comboBoxSynchronizePort, 0);
         this.ResumeLayout(false);

      }
      #endregion

      private System.ComponentModel.Container components = null;
      private System.Windows.Forms.ComboBox comboBoxSynchronizePort;
      private System.Windows.Forms.Label labelSynchronizePort;

      void InitializeParameters(object srv)
      {
         string paramName = "AvailablePorts";
         string pathPrefix = EKText.SensorIOControlString + "/" + EKText.PortProviderString + "/";

         serverParamSet = new ParameterProxySet(srv);
         serverParamSet.Add(availablePorts.Initialize(pathPrefix + paramName));

         serverParamSet.Add(synchPort.Initialize("AcousticDeviceSynchroniser/SyncPort"));

         synchPort.Attach(comboBoxSynchronizePort);

         synchPort.ValueChangeEvent += new
            ValueChangeEventHandler(this.synchPort_ValueChangeEvent);
         availablePorts.ValueChangeEvent += new
            ValueChangeEventHandler(this.availablePorts_ValueChangeEvent);
         // Handlers are attached before Subscribe, so value changes raised after subscribing reach
         // them.
         serverParamSet.StateChanged += new StateChangeEventHandler(this.serverParamSet_StateChanged);
         serverParamSet.Subscribe(serverApplicationPrefix);
      }      

      /// <summary>
      /// Commits only synchPort, directly on the proxy rather than through serverParamSet. An
      /// unchanged port writes nothing.
      /// </summary>
      void UpdateChangedParameters()
      {
         if (synchPort.HasChanged())
         {
            synchPort.AcceptChanges();
         }
      }

      /// <summary>
      /// InitializeParameters uses ParameterServer before the base class acquires its services.
      /// </summary>
      protected override void AcquireServices(ServiceLocator locator, object[] parameters)
      {
         InitializeParameters(ParameterServer);
         base.AcquireServices( locator, parameters );
      }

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

         // Keeps only names starting with "Serial". For example, "Serial1,Lan1,Serial2" adds
         // Serial1 and Serial2. Items are appended without clearing the box.
         if (availablePortsList != null)
         {
            // Only add serial ports to port selection
            for(int i = 0; i < availablePortsList.Length; i++)
            {
               if (availablePortsList[i].StartsWith("Serial"))
                  comboBoxSynchronizePort.Items.Add(availablePortsList[i]);
            }
         }
      }
      /// <summary>
      /// Apply is enabled only while the set has pending changes.
      /// </summary>
      private void serverParamSet_StateChanged(object sender, System.EventArgs args) 
      {
         ButtonApply.Enabled = serverParamSet.HasChanges();
      }

      void synchPort_ValueChangeEvent(object sender, ValueChangeEventArgs args)
      {
         // Invoke the parameter change on the main GUI thread if required
         if (this.InvokeRequired)
         {
            BeginInvoke(new ValueChangeEventHandler(this.synchPort_ValueChangeEvent), new object[] { sender, args });
            return;
         }
         // On an edit error, Apply follows whether synchPort still differs. Other change types
         // leave the button alone.
         if (args.changeType == ChangeType.EDIT_ERROR)
         {
            ButtonApply.Enabled = synchPort.HasChanged();
            return;
         }
      }

      /// <summary>
      /// Ok button handler. Validate and store changed parameters.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void buttonOK_Click(object sender, System.EventArgs e)
      {
         // Commits the same way as the Apply handler.
         UpdateChangedParameters();
      }

      /// <summary>
      /// Apply button handler. Validate and store changed parameters.
      /// </summary>
      /// <param name="sender"></param>
      /// <param name="e"></param>
      private void buttonApply_Click(object sender, System.EventArgs e)
      {
         UpdateChangedParameters();
      }

      public void NotifyActiveSourceChanged(string bstrServerApplication) 
      {
         serverApplicationPrefix = bstrServerApplication;
      } 

   }
}

/*
 * Windows Forms dialog, exposed to COM, that lets the user choose which HAC datagrams the sounder
 * output manager saves: echo trace, position and four kinds of sample data. Initialize finds the
 * host services and subscribes to seven parameters on the parameter server. The server then calls
 * NotifyValueChanged, which uses the returned cookies either to set each check box or, for the
 * storage manager's SaveHAC flag, to enable or disable controls. Activate shows the form modally,
 * and OK or Apply writes the six check box states back through SetParameters. The Range and Echo
 * trace setup buttons enumerate the output manager's sub-objects and open a COM dialog for each
 * one named HACOutputString. Initialize has to run before Activate, or no server, services or
 * subscriptions exist.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.DataOutputManagement.SounderOutputMgr;

namespace Lornevia.DataOutputManagement.Output
{
    [ComVisible(true), Guid("2FA2C58C-0081-4187-8475-8F223793EC58"), ProgId("Lornevia.Output.HACDatagramForm")]
    public class HACDatagramForm : Form, IFormControl, IParameterSubscriber, IParameterSubscriber2, IDataSourceObserver, IParameterProvider
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        /// <summary>
        /// Set as the form's CancelButton with DialogResult.Cancel, so it closes the modal dialog
        /// without calling SetParameters. Anything written earlier with Apply stays on the server.
        /// </summary>
        private Button Cancel;
        /// <summary>
        /// AcceptButton of the form, so pressing Enter also runs OK_Click and writes the settings.
        /// </summary>
        private Button OK;
        /// <summary>
        /// Its Tag holds the help topic name that buttonHelp_Click passes to the help manager.
        /// </summary>
        private Button buttonHelp;
        private Button buttonEchoTraceSetup;
        private Button buttonRange;
        private GroupBox groupBoxSampleData;
        private CheckBox checkBoxSampleDataPower;
        private CheckBox checkBoxSampleDataSv;
        private CheckBox checkBoxSampleDataSp;
        private CheckBox checkBoxSampleDataAngle;
        /// <summary>
        /// Unlike the other datagram boxes, NotifyValueChanged never disables this one when SaveHAC
        /// is true.
        /// </summary>
        private CheckBox checkBoxPosition;
        private CheckBox checkBoxEchoTrace;
        private GroupBox groupBox1;
        /// <summary>
        /// Comes from a cast to the concrete SounderOutputManager class. If the located service is
        /// another ISounderOutputManager implementation or is missing, this stays null, and the
        /// Range and Echo trace setup handlers throw into their catch blocks.
        /// </summary>
        private SounderOutputManager _sounderOutputManager;
        private Button buttonApply;
        /// <summary>
        /// Passed as the first init argument to every dialog opened by the setup buttons.
        /// </summary>
        private IComponentIntegrator integrator = null;
        private IParameterServerDN parameterServer = null;
        private CommonAndInterfaces.Interop.HelpManagement.IHelpMgr helpManager = null;
        /// <summary>
        /// Stays "Local" until NotifyActiveSourceChanged is called.
        /// </summary>
        private string serverApplicationPrefix = "Local"; //Application name

        /// <summary>
        /// Read by range dialogs through GetParameter("EchogramType"). The range click handlers set
        /// it to 0 before opening a dialog.
        /// </summary>
        private int rangeDialogType;

        // Parameter cookies
        int saveEchoTraceDatagramCookie;
        int savePositionTupleCookie;
        int saveSampleDataAngleDatagramCookie;
        int saveSampleDataPowerDatagramCookie;
        int saveSampleDataSvDatagramCookie;
        int saveSampleDataSpDatagramCookie;
        /// <summary>
        /// Filled only by Subscribe_r in Initialize. SetParameters does not write the SaveHAC
        /// parameter, so this cookie keeps its subscription value.
        /// </summary>
        int saveHACCookie;

        public HACDatagramForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The disposing flag keeps managed components from being touched during finalization.
            if (disposing)
            {
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HACDatagramForm));
            this.Cancel = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.buttonEchoTraceSetup = new System.Windows.Forms.Button();
            this.groupBoxSampleData = new System.Windows.Forms.GroupBox();
            this.checkBoxSampleDataPower = new System.Windows.Forms.CheckBox();
            this.checkBoxSampleDataSv = new System.Windows.Forms.CheckBox();
            this.checkBoxSampleDataSp = new System.Windows.Forms.CheckBox();
            this.checkBoxSampleDataAngle = new System.Windows.Forms.CheckBox();
            this.buttonRange = new System.Windows.Forms.Button();
            this.checkBoxPosition = new System.Windows.Forms.CheckBox();
            this.checkBoxEchoTrace = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBoxSampleData.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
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
            // OK
            // 
            resources.ApplyResources(this.OK, "OK");
            this.OK.Name = "OK";
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // buttonHelp
            // 
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Tag = "xxx_HAC_datagram.html";
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // buttonEchoTraceSetup
            // 
            resources.ApplyResources(this.buttonEchoTraceSetup, "buttonEchoTraceSetup");
            this.buttonEchoTraceSetup.Name = "buttonEchoTraceSetup";
            this.buttonEchoTraceSetup.Click += new System.EventHandler(this.buttonEchoTraceSetup_Click);
            // 
            // groupBoxSampleData
            // 
            this.groupBoxSampleData.Controls.Add(this.checkBoxSampleDataPower);
            this.groupBoxSampleData.Controls.Add(this.checkBoxSampleDataSv);
            this.groupBoxSampleData.Controls.Add(this.checkBoxSampleDataSp);
            this.groupBoxSampleData.Controls.Add(this.checkBoxSampleDataAngle);
            resources.ApplyResources(this.groupBoxSampleData, "groupBoxSampleData");
            this.groupBoxSampleData.Name = "groupBoxSampleData";
            this.groupBoxSampleData.TabStop = false;
            // 
            // checkBoxSampleDataPower
            // 
            resources.ApplyResources(this.checkBoxSampleDataPower, "checkBoxSampleDataPower");
            this.checkBoxSampleDataPower.Name = "checkBoxSampleDataPower";
            // 
            // checkBoxSampleDataSv
            // 
            resources.ApplyResources(this.checkBoxSampleDataSv, "checkBoxSampleDataSv");
            this.checkBoxSampleDataSv.Name = "checkBoxSampleDataSv";
            // 
            // checkBoxSampleDataSp
            // 
            resources.ApplyResources(this.checkBoxSampleDataSp, "checkBoxSampleDataSp");
            this.checkBoxSampleDataSp.Name = "checkBoxSampleDataSp";
            // 
            // checkBoxSampleDataAngle
            // 
            resources.ApplyResources(this.checkBoxSampleDataAngle, "checkBoxSampleDataAngle");
            this.checkBoxSampleDataAngle.Name = "checkBoxSampleDataAngle";
            // 
            // buttonRange
            // 
            resources.ApplyResources(this.buttonRange, "buttonRange");
            this.buttonRange.Name = "buttonRange";
            this.buttonRange.Click += new System.EventHandler(this.buttonRange_Click);
            // 
            // checkBoxPosition
            // 
            resources.ApplyResources(this.checkBoxPosition, "checkBoxPosition");
            this.checkBoxPosition.Name = "checkBoxPosition";
            // 
            // checkBoxEchoTrace
            // 
            resources.ApplyResources(this.checkBoxEchoTrace, "checkBoxEchoTrace");
            this.checkBoxEchoTrace.Name = "checkBoxEchoTrace";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBoxEchoTrace);
            this.groupBox1.Controls.Add(this.buttonEchoTraceSetup);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // HACDatagramForm
            // 
            this.AcceptButton = this.OK;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.Cancel;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.groupBoxSampleData);
            this.Controls.Add(this.checkBoxPosition);
            this.Controls.Add(this.buttonRange);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HACDatagramForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.groupBoxSampleData.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region IFormControl Members
        /// <summary>
        /// p is an object array whose item 0 is the service provider. Locates the services, finds
        /// the sounder output manager (whose HAC output the range dialogs set up) and subscribes to
        /// the stored HAC settings, which NotifyValueChanged shows in the check boxes.
        /// </summary>
        public void Initialize(object p)
        {
            try
            {
                // If p is not an object array, handle is null and the next line throws. The catch
                // below only logs it, and every service field stays null.
                object[] handle = p as object[];
                CommonAndInterfaces.Utility.ServiceLocator locator = new CommonAndInterfaces.Utility.ServiceLocator(handle[0]);
                // Each lookup uses "as", so a service of the wrong type leaves its field null
                // instead of throwing.
                integrator = locator.LocateService(typeof(IComponentIntegrator)) as IComponentIntegrator;
                parameterServer = locator.LocateService(typeof(IParameterServerDN)) as IParameterServerDN;
                helpManager = locator.LocateService(typeof(CommonAndInterfaces.Interop.HelpManagement.IHelpMgr)) as CommonAndInterfaces.Interop.HelpManagement.IHelpMgr;
                _sounderOutputManager = locator.LocateService(typeof(ISounderOutputManager)) as SounderOutputManager;

                if (parameterServer != null)
                {
                    int result;
                    // The prefix is read once here. With the default value, a path reads
                    // "Local/<SounderOutputManagerString>/<HACOutputString>/". These subscriptions
                    // keep that prefix even if NotifyActiveSourceChanged changes it later.
                    string parent = serverApplicationPrefix + "/" + EKText.SounderOutputManagerString + "/" + EKText.HACOutputString + "/";
                    // Each call stores the server's cookie in its own field. The result code is
                    // overwritten by each call and never checked.
                    parameterServer.Subscribe_r(parent + EKText.SaveEchoTraceDatagramString, this, out saveEchoTraceDatagramCookie, out result);
                    parameterServer.Subscribe_r(parent + EKText.SavePositionTupleString, this, out savePositionTupleCookie, out result);
                    parameterServer.Subscribe_r(parent + EKText.SaveSampleDataAngleDatagramString, this, out saveSampleDataAngleDatagramCookie, out result);
                    parameterServer.Subscribe_r(parent + EKText.SaveSampleDataPowerDatagramString, this, out saveSampleDataPowerDatagramCookie, out result);
                    parameterServer.Subscribe_r(parent + EKText.SaveSampleDataSvDatagramString, this, out saveSampleDataSvDatagramCookie, out result);
                    parameterServer.Subscribe_r(parent + EKText.SaveSampleDataSpDatagramString, this, out saveSampleDataSpDatagramCookie, out result);
                    // The SaveHAC flag lives under the storage manager, not under HACOutputString.
                    // The form only reads it, to lock controls.
                    parameterServer.Subscribe_r(serverApplicationPrefix + "/" + EKText.SounderStorageManagerString + "/" + EKText.SaveHACString, this, out saveHACCookie, out result);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(ex.ToString());
            }
        }

        /// <summary>
        /// lModeless is not read, so the form is always shown modally. The method returns 0 even
        /// when ShowDialog throws; the full exception text is logged.
        /// </summary>
        public UInt32 Activate(int lModeless)
        {
            try
            {
                // Blocks until OK, Cancel or the window close button ends the dialog.
                ShowDialog();
            }
            catch (Exception ex)
            {
                StringBuilder sbDiag = new StringBuilder("HAC Datagram form fails in Activate: ");
                sbDiag.Append(ex);
                MsgLog.LogDebugMessage(sbDiag.ToString());
            }
            return 0;
        }
        #endregion

        #region IDataSourceObserver Members
        public void NotifyActiveSourceChanged(string bstrServerApplication)
        {
            // Replaces the first segment of every parameter path built in SetParameters. Changing
            // it after a write does not rename values already stored.
            serverApplicationPrefix = bstrServerApplication;
        }
        #endregion

        #region IParameterSubscriber Members
        /// <summary>
        /// Receives no cookie, so it cannot tell which check box the value belongs to.
        /// </summary>
        public void Update(string bstrParameterName, object vPar)
        {
            // Only traces the call; values reach the form through NotifyValueChanged.
            System.Diagnostics.Trace.WriteLine(this,"Update");
        }
        #endregion

        #region IParameterSubscriber2 Members
        public void NotifyAttributeChanged(int lCookie, string bstrAttribName, object vAttribValue, Object pIUnkParam)
        {
            System.Diagnostics.Trace.WriteLine(this, "NotifyAttributeChanged");
        }

        /// <summary>
        /// Server callback that mirrors stored values into the check boxes. Convert.ToBoolean gives
        /// false for null and throws for values it cannot convert; the catch only logs such
        /// failures, so the box keeps its old state.
        /// </summary>
        public void NotifyValueChanged(int lCookie, object vPar, UInt64 dwlTime, object pIUnkParam)
        {
            try
            {
                // Cookies are compared in this order, and the first match wins. Before Initialize
                // subscribes, all the cookie fields are 0, so an incoming cookie of 0 would set
                // the echo trace box.
                if (lCookie==saveEchoTraceDatagramCookie)
                {
                    // Examples: a boxed true, the string "True" or the integer 1 each check the
                    // box, and 0 or null clears it.
                    checkBoxEchoTrace.Checked=Convert.ToBoolean(vPar);
                }
                else if (lCookie==savePositionTupleCookie)
                {
                    checkBoxPosition.Checked=Convert.ToBoolean(vPar);
                }
                else if (lCookie==saveSampleDataAngleDatagramCookie)
                {
                    checkBoxSampleDataAngle.Checked=Convert.ToBoolean(vPar);
                }
                else if (lCookie==saveSampleDataPowerDatagramCookie)
                {
                    checkBoxSampleDataPower.Checked=Convert.ToBoolean(vPar);
                }
                else if (lCookie==saveSampleDataSvDatagramCookie)
                {
                    checkBoxSampleDataSv.Checked=Convert.ToBoolean(vPar);
                }
                else if (lCookie==saveSampleDataSpDatagramCookie)
                {
                    checkBoxSampleDataSp.Checked=Convert.ToBoolean(vPar);
                }
                else if (lCookie == saveHACCookie)
                {
                    // When true, this locks the sample-data boxes, the echo trace box and both
                    // setup buttons. The position box stays enabled in both cases, and the Checked
                    // states are left unchanged.
                    if (Convert.ToBoolean(vPar))
                    {
                        buttonRange.Enabled = false;
                        buttonEchoTraceSetup.Enabled = false;
                        checkBoxSampleDataPower.Enabled = false;
                        checkBoxSampleDataSv.Enabled = false;
                        checkBoxSampleDataSp.Enabled = false;
                        checkBoxSampleDataAngle.Enabled = false;
                        checkBoxEchoTrace.Enabled = false;
                    }
                    else
                    {
                        buttonRange.Enabled = true;
                        buttonEchoTraceSetup.Enabled = true;
                        checkBoxSampleDataPower.Enabled = true;
                        checkBoxSampleDataSv.Enabled = true;
                        checkBoxSampleDataSp.Enabled = true;
                        checkBoxSampleDataAngle.Enabled = true;
                        checkBoxEchoTrace.Enabled = true;
                    }
                }
                else
                {
                    // Reached for a cookie that matches none of the seven fields. Nothing on the
                    // form changes.
                    MsgLog.LogDebugMessage("HACOutputForm::NotifyValueChanged: Unknown cookie");
                }
            }
            catch (Exception ex)
            {
                // Also catches the FormatException or InvalidCastException that Convert.ToBoolean
                // throws for strings such as "yes" or for unconvertible objects.
                MsgLog.LogDebugMessage(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Each write passes this form, wrapped as an IUnknown, together with a cookie field by
        /// ref, and NotifyValueChanged matches incoming cookies against those fields. result
        /// only takes the second ref value, which is then discarded. With the default prefix, a
        /// path reads
        /// "Local/&lt;SounderOutputManagerString&gt;/&lt;HACOutputString&gt;/&lt;name&gt;". If one
        /// call throws, the calls after it are skipped, the earlier writes stay, and the exception
        /// is only logged.
        /// </summary>
        private void SetParameters(object sender, System.EventArgs e)
        {
            string parent;
            // Initialised only because C# requires out variables to be declared, and its value is
            // never read.
            int result = 0;
            try
            {
                // With no parameter server, Apply and OK send nothing and log nothing.
                if (parameterServer != null)
                {
                    // Built from the current prefix, so after NotifyActiveSourceChanged the writes
                    // go to the new source while the subscriptions from Initialize still use the
                    // old paths.
                    parent = serverApplicationPrefix + "/" + EKText.SounderOutputManagerString + "/" + EKText.HACOutputString + "/";
                    // The out parameter overwrites the cookie that Subscribe_r stored. From then
                    // on, only notifications carrying the new cookie update this box.
                    parameterServer.SetParameter_r(parent + EKText.SaveEchoTraceDatagramString, checkBoxEchoTrace.Checked, new UnknownWrapper(this), out saveEchoTraceDatagramCookie, out result);
                    // The order of writes matters only on failure: an exception here leaves the
                    // echo trace value written and the rest unsent.
                    parameterServer.SetParameter_r(parent + EKText.SavePositionTupleString, checkBoxPosition.Checked, new UnknownWrapper(this), out savePositionTupleCookie, out result);
                    parameterServer.SetParameter_r(parent + EKText.SaveSampleDataAngleDatagramString, checkBoxSampleDataAngle.Checked, new UnknownWrapper(this), out saveSampleDataAngleDatagramCookie, out result);
                    parameterServer.SetParameter_r(parent + EKText.SaveSampleDataPowerDatagramString, checkBoxSampleDataPower.Checked, new UnknownWrapper(this), out saveSampleDataPowerDatagramCookie, out result);
                    parameterServer.SetParameter_r(parent + EKText.SaveSampleDataSvDatagramString, checkBoxSampleDataSv.Checked, new UnknownWrapper(this), out saveSampleDataSvDatagramCookie, out result);
                    parameterServer.SetParameter_r(parent + EKText.SaveSampleDataSpDatagramString, checkBoxSampleDataSp.Checked, new UnknownWrapper(this), out saveSampleDataSpDatagramCookie, out result);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(ex.ToString());
            }
        }

        #region IParameterProvider Members
        /// <summary>
        /// Only "EchogramType" is answered. Any other name gives null.
        /// </summary>
        public object GetParameter(string bstrParameterName)
        {
            // The comparison is ordinal and case-sensitive, so "echogramtype" gives null. The int
            // is returned boxed.
            if (bstrParameterName == "EchogramType")
                return rangeDialogType;
            else
                return null;
        }

        public void SetParameter(string bstrParameterName, object vPar)
        {
        }
        #endregion

        /// <summary>
        /// SetParameters logs its own errors, so the dialog closes with OK even when nothing
        /// reached the server.
        /// </summary>
        private void OK_Click(object sender, System.EventArgs e)
        {
            // Writes first and then closes. Changing the order would close the form before the
            // check box states are read.
            SetParameters(sender, e);
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Writes the current states but keeps the dialog open. Any server echo arrives through
        /// NotifyValueChanged and re-sets the same boxes.
        /// </summary>
        private void buttonApply_Click(object sender, System.EventArgs e)
        {
            SetParameters(sender, e);
        }

        /// <summary>
        /// Runs the same steps as buttonRange_Click: it resets rangeDialogType, opens a
        /// RangeSurfaceDialog for each matching sub-object and passes this form as the second init
        /// argument.
        /// </summary>
        private void buttonSurfaceRange_Click(object sender, System.EventArgs e)
        {
            try
            {
                rangeDialogType = 0;
                
                object objSubArray;
                // EnumSubObjects returns the list through an out object, and it is cast to
                // ArrayList below.
                _sounderOutputManager.EnumSubObjects(out objSubArray);
                ArrayList objectArray = objSubArray as ArrayList;
                foreach (object objObjectInfo in objectArray)
                {
                    IObjectInfo diagInfo = objObjectInfo as IObjectInfo;
                    if (diagInfo.Name == EKText.HACOutputString)
                    {
                        Type objType = System.Type.GetTypeFromProgID("Lornevia.SounderViewDialogs.RangeSurfaceDialog");
                        IFormControl iUnknown = System.Activator.CreateInstance(objType) as IFormControl;
                        object[] initParams = new object[3];
                        initParams[0] = integrator;
                        initParams[1] = this;
                        initParams[2] = objObjectInfo;
                        iUnknown.Initialize(initParams);
                        UInt32 retVal = iUnknown.Activate(1);
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sbDiag = new StringBuilder("HAC Datagram form fails: ");
                sbDiag.Append(ex.Message);
                MsgLog.LogDebugMessage(sbDiag.ToString());
            }
        }

        /// <summary>
        /// Follows the same enumeration as buttonRange_Click, but leaves rangeDialogType alone and
        /// gives the dialog no reference to this form.
        /// </summary>
        private void buttonEchoTraceSetup_Click(object sender, System.EventArgs e)
        {
            try
            {
                object objSubArray;
                // Throws into the catch if _sounderOutputManager is null.
                _sounderOutputManager.EnumSubObjects(out objSubArray);
                ArrayList objectArray = objSubArray as ArrayList;
                foreach (object objObjectInfo in objectArray)
                {
                    // A sub-object that is not an IObjectInfo makes diagInfo null. The Name access
                    // then throws, and the items after it are skipped.
                    IObjectInfo diagInfo = objObjectInfo as IObjectInfo;
                    if (diagInfo.Name == EKText.HACOutputString)
                    {
                        // GetTypeFromProgID returns null for an unregistered ProgID, and
                        // CreateInstance then throws into the catch below.
                        Type objType = System.Type.GetTypeFromProgID("Lornevia.SounderViewDialogs.EchoTraceDialog");
                        IFormControl iUnknown = System.Activator.CreateInstance(objType) as IFormControl;
                        object[] initParams = new object[2];
                        initParams[0] = integrator;
                        initParams[1] = objObjectInfo;
                        iUnknown.Initialize(initParams);
                        // Each dialog is activated in turn with argument 1. The returned value is
                        // not used.
                        UInt32 retVal = iUnknown.Activate(1);
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sbDiag = new StringBuilder("HAC Datagram form fails: ");
                sbDiag.Append(ex.Message);
                MsgLog.LogDebugMessage(sbDiag.ToString());
            }
        }

        /// <summary>
        /// Shared by any button whose Tag holds a topic, because the topic is read from the sender
        /// rather than from buttonHelp.
        /// </summary>
        private void buttonHelp_Click(object sender, System.EventArgs e)
        {
            // The help topic comes from the button's Tag, set in InitializeComponent. No help is
            // shown without a help manager.
            if (helpManager != null)
                helpManager.ShowHelp(this, ((Button)sender).Tag.ToString());
        }

        private void buttonRange_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Reset before the range dialog opens, so GetParameter("EchogramType") returns 0
                // while it is shown.
                rangeDialogType = 0;

                // Every sub-object named HACOutputString opens its own dialog, one after another.
                // If the result is not an ArrayList, objectArray is null and the foreach throws.
                // That exception, like a ProgID that does not resolve, is caught and logged with
                // its message only.
                object objSubArray;
                // If _sounderOutputManager is null, this throws at once and no dialog opens.
                _sounderOutputManager.EnumSubObjects(out objSubArray);
                ArrayList objectArray = objSubArray as ArrayList;
                foreach (object objObjectInfo in objectArray)
                {
                    // A null diagInfo makes the Name check throw, which ends the loop for the
                    // remaining sub-objects.
                    IObjectInfo diagInfo = objObjectInfo as IObjectInfo;
                    if (diagInfo.Name == EKText.HACOutputString)
                    {
                        Type objType = System.Type.GetTypeFromProgID("Lornevia.SounderViewDialogs.RangeSurfaceDialog");
                        IFormControl iUnknown = System.Activator.CreateInstance(objType) as IFormControl;
                        // The range dialog gets this form as its second argument, so GetParameter
                        // is reachable from it; the echo trace dialog gets only two arguments.
                        object[] initParams = new object[3];
                        initParams[0] = integrator;
                        initParams[1] = this;
                        initParams[2] = objObjectInfo;
                        iUnknown.Initialize(initParams);
                        // Activate is called before the loop moves on. If the dialog blocks until
                        // it closes, the next matching sub-object's dialog opens only afterwards.
                        UInt32 retVal = iUnknown.Activate(1);
                    }
                }
            }
            catch (Exception ex)
            {
                StringBuilder sbDiag = new StringBuilder("HAC Datagram form fails: ");
                sbDiag.Append(ex.Message);
                MsgLog.LogDebugMessage(sbDiag.ToString());
            }
        }
    }
}

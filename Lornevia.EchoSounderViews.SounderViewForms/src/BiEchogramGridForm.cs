/*
 * Shows a modal dialog that edits an echogram grid bitmask and a line integration display choice,
 * reading both when the host calls Initialize and writing them on Apply or OK. Initialize gets its
 * services from the first element of the argument array, reads the display choice from the region
 * manager into two radio buttons, then polls the grid mask through a parameter proxy set whose
 * value-change event fills eight checkboxes. Activate must come after Initialize and blocks until
 * the dialog closes. Changing any control turns Apply on, while loading stored values and applying
 * turn it off. Closing detaches from the parameter set and terminates it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.HelpManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using ParameterSet = Lornevia.CommonAndInterfaces.Utility.Parameter.User.ParameterSet;
using StateChangeEventHandler = Lornevia.CommonAndInterfaces.ManagedInterfaces.StateChangeEventHandler;

namespace Lornevia.EchoSounderViews.SounderViewForms
{
    /// <summary>
    /// Hosts create this form through COM by this Guid and ProgId. Changing either breaks existing
    /// registrations.
    /// </summary>
    [Guid("D48D34CE-CD85-403a-98A4-721403153976")]
    [ProgId("Lornevia.EchoSounderViews.SounderViewForms.BiEchogramGridForm")]
    [ComVisible(true)]
    public class BiEchogramGridForm : Form, IFormControl
    {
       /** Functionality for this form:
        * Lots of possibilities for working with the grid and the grid values
        * - Sets grid / hides it
        * - Sets values
        */
        private IntParameterProxy gridSetting = new IntParameterProxy();
        /// <summary>
        /// This stays "Local" unless the active data source is an IRemoteApplication, and it names
        /// the source used by PollValues.
        /// </summary>
        private string dataSource = "Local";
        /// <summary>
        /// Groups the grid proxy so that polling, change tracking and accepting all go through one
        /// object. It stays null if Initialize fails before creating it, which the Closing handler
        /// checks.
        /// </summary>
        private Lornevia.CommonAndInterfaces.Utility.Parameter.User.ParameterProxySet paramSet;
        private IRegionManager regionManager;
        /// <summary>
        /// May be null after Initialize; the help button then does nothing.
        /// </summary>
        private IHelpMgr helpManager;
        /// <summary>
        /// The region manager seen as a parameter provider, read in Initialize and written in
        /// ApplyChanges for the line integration display value.
        /// </summary>
        private IParameterProvider regionParam;
      
        /// <summary>
        /// Only builds the controls; no services exist until the host calls Initialize.
        /// </summary>
        public BiEchogramGridForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // The form's own controls are disposed by base.Dispose through the Controls
            // collection, not through components.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /** Part of IFormControl */
        public void Initialize(Object p)
        {
            try
            {

              
                // The locator stays null when the array is empty, and the region block below is
                // then skipped.
                ServiceLocator serviceLocator = null;
                object[] objectArray;
                objectArray = p as object[];
                // If p is not an object array, objectArray is null, this throws, and the outer
                // catch logs it.
                if (objectArray.Length != 0)
                {
                    serviceLocator = new ServiceLocator(objectArray[0]);
                }

                if (serviceLocator != null) 
                {
                    regionManager =
                        serviceLocator.LocateService(typeof (IRegionManager)) as IRegionManager;
                    if (regionManager == null)
                    {
                        MsgLog.LogDebugMessage("IntegrationForm did not get RegionManager.");
                    }
                    else
                    {
                        regionParam = regionManager as IParameterProvider;
                        if (regionParam != null)
                        {
                            object obj = regionParam.GetParameter(EKText.LineIntegrationDisplayString);
                            // Unboxing needs a boxed int exactly. Any other type throws, and the
                            // outer catch logs it.
                            long regionIntSetting = (int) obj;

                            // 1 selects the SL display and any other value selects SA. This
                            // matches the 1 or 0 written in ApplyChanges.
                            if (regionIntSetting == 1)
                            {
                                radioButtonDisplayValuesSL.Checked = true;
                                radioButtonDisplayValuesSA.Checked = false;
                            }

                            else
                            {
                                radioButtonDisplayValuesSL.Checked = false;
                                radioButtonDisplayValuesSA.Checked = true;
                            }
                        }
                    }
                    
                }

                // Each lookup uses as, so a missing service gives null rather than an exception.
                helpManager = serviceLocator.LocateService(typeof (IHelpMgr)) as IHelpMgr;
                var parameterServer = serviceLocator.LocateService(typeof (IParameterServer)) as IParameterServer;
                IDataSourceManager dataSourceManager =
                    serviceLocator.LocateService(typeof (IDataSourceManager)) as IDataSourceManager;

                // Without a data source manager, or when the active source is not a remote
                // application, polling uses "Local".
                if (dataSourceManager != null)
                {
                    IRemoteApplication remoteApplication = dataSourceManager.ActiveDataSource as IRemoteApplication;
                    if (remoteApplication != null)
                    {
                        dataSource = remoteApplication.UniqueName;
                    }
                }

                try
                {
                    // Created only after the data source is known, because PollValues below needs
                    // that name.
                    paramSet = new ParameterProxySet(parameterServer);
                    // The grid setting is addressed as the calculation manager path, then "/",
                    // then the setting name.
                    string kCalcParameterPath = EKText.CalculationManagerString + @"/";
                    paramSet.Add(gridSetting.Initialize(kCalcParameterPath + EKText.GridSettingString));
                    paramSet.StateChanged += ParameterSetStateChanged;

                    gridSetting.ValueChangeEvent += GridSettingValueChanged;

                    // Polling runs after both handlers are attached, so the first stored value
                    // reaches GridSettingValueChanged and the checkboxes.
                    paramSet.PollValues(dataSource);
                    // Setting the checkboxes from the polled value fires checGrid_CheckedChanged,
                    // which turns Apply on. It is turned off again here.
                    buttonApply.Enabled = false;
                }
                catch (Exception ex)
                {
                    // A failure here leaves the radio buttons set from the region manager but the
                    // checkboxes unpolled.
                    MsgLog.LogDebugMessage("BiEchogramGridForm failed to get current data. " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BiEchogramGridForm:exception in initialize: " + ex.Message);
       
            }          
        }

       

        /** Part of IFormControl */
        public uint Activate(int lModeless)
        {
            // Initialize must have run first, or the controls show only their designer defaults.
            try
            {
                // This blocks until the dialog closes. The method returns 0 even if showing
                // failed.
                ShowDialog();
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BiEchogramGridForm failed to Activate: " + ex.Message);
            }

            return 0;
        }
        /// <summary>
        /// Raised by paramSet; attached in Initialize and detached in the Closing handler.
        /// </summary>
        private void ParameterSetStateChanged(object sender, EventArgs e)
        {
            // Apply stays enabled only while the parameter set holds unaccepted changes.
            buttonApply.Enabled = paramSet.HasChanges();
        }

        /// <summary>
        /// Closing runs for OK, Cancel and the title bar close alike, so every path ends the
        /// parameter set, and none of them writes values here.
        /// </summary>
        private void BiEchogramGridForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The handler is detached before Terminate, so teardown raises no Apply updates on a
            // closing form.
            if (paramSet == null) return;
            paramSet.StateChanged -= ParameterSetStateChanged;
            paramSet.Terminate();
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            // ApplyChanges logs and swallows its errors, so Apply is turned off even when writing
            // failed.
            ApplyChanges();
            buttonApply.Enabled = false;
        }

        private void buttonHelp_Click(object sender, EventArgs e)
        {
            if (helpManager != null)
            {
                // Shown only when Initialize located a help manager.
                helpManager.ShowHelp(this, "xxx_layout_filtering.html");
            }
        }
        /// <summary>
        /// OK has no DialogResult, so the explicit Close is what ends the modal dialog.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            // ApplyChanges catches its own exceptions, so Close still runs if writing fails.
            ApplyChanges();
            Close();
        }
        /// <summary>
        /// The Cancel button's DialogResult closes the dialog, and nothing is written.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
          // nothing new, close immediately
        }
        /// <summary>
        /// Shared by all eight checkboxes, and it also fires when code sets a box, not only on user
        /// clicks.
        /// </summary>
        private void checGrid_CheckedChanged(object sender, EventArgs e)
        {
            buttonApply.Enabled = true;
        }
        /// <summary>
        /// Writes the grid mask through the proxy and accepts it, then writes the SL or SA choice
        /// straight to the region manager, outside the parameter set. Any exception is logged and
        /// not passed on.
        /// </summary>
        private void ApplyChanges()
        {
            try
            {
                // Bits must match the masks read back in GridSettingValueChanged: 0x1 surface
                // grid, 0x2 surface horizontal, 0x10 surface values, 0x100 bottom grid, 0x200
                // bottom horizontal, 0x1000 bottom values, 0x10000 region surface, 0x100000 region
                // bottom. The mask starts at zero. Example: only surface grid and bottom values
                // checked gives 0x00001001 = 4097.
                uint b = (0x0000ffff & 0);

                if (checkSurfGrid.Checked) b = b | 0x00000001u; 
                if (checkSurfaceHorizontal.Checked) b = b | 0x00000002u;
                if (checkSurfValues.Checked) b = b | 0x00000010u;
                if (checkBottomGrid.Checked) b = b | 0x00000100u; 
                if (checkBottomHorizontal.Checked) b = b | 0x00000200u;
                if (checkBotValues.Checked) b = b | 0x00001000u;
                if (checkRegionSurf.Checked) b = b | 0x00010000u;
                if (checkRegionBott.Checked) b = b | 0x00100000u;

                // The highest bit used is 0x00100000, so the cast to int never changes the value.
                gridSetting.SetValue((int)b);
                // This runs after SetValue, so the new mask is part of what is accepted.
                paramSet.AcceptChanges();

                // The two radio buttons share one group box, so exactly one is checked and the
                // value written is always 1 or 0.
                if (radioButtonDisplayValuesSL.Checked)
                {
                    regionParam.SetParameter(EKText.LineIntegrationDisplayString, 1 );                  
                }
                else
                {
                    regionParam.SetParameter(EKText.LineIntegrationDisplayString, 0 ); 
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("BiGridForm failed in ApplyChanges: " + ex.Message);
            }      
        }
        private void GridSettingValueChanged(object sender, ValueChangeEventArgs args)
        {
            // The whole mask is reread on each change event. Example: 0x00010010 checks surface
            // values and region surface, unchecks region bottom, and leaves the other five boxes
            // as they were.
            var gridsettings = (uint) gridSetting.GetValue();

            // These six boxes are only ever checked here, never cleared, while the two region
            // boxes below follow their bit both ways.
            if ((gridsettings & 0x00000001u) > 0) checkSurfGrid.Checked = true;
            if ((gridsettings & 0x00000002u) > 0) checkSurfaceHorizontal.Checked = true;
            if ((gridsettings & 0x00000010u) > 0) checkSurfValues.Checked = true ;
            if ((gridsettings & 0x00000100u) > 0) checkBottomGrid.Checked = true ;
            if ((gridsettings & 0x00000200u) > 0) checkBottomHorizontal.Checked = true ;
            if ((gridsettings & 0x00001000u) > 0) checkBotValues.Checked = true ;
            checkRegionSurf.Checked = (gridsettings & 0x00010000u) > 0;
            checkRegionBott.Checked = (gridsettings & 0x00100000u) > 0;

            // The checkbox updates above enable Apply through checGrid_CheckedChanged. The boxes
            // now show the stored value, so nothing is pending.
            buttonApply.Enabled = false;
        }


        /// <summary>
        /// Moving the selection raises this and the SL handler together, one for the button losing
        /// its check and one for the button gaining it. Each only turns Apply on.
        /// </summary>
        private void radioButtonDisplayValuesSA_CheckedChanged(object sender, EventArgs e)
        {
            buttonApply.Enabled = true;
        }

        private void radioButtonDisplayValuesSL_CheckedChanged(object sender, EventArgs e)
        {
            buttonApply.Enabled = true;
        }

        /// <summary>
        /// Texts, sizes and positions come from the form's resources, keyed by control name. The
        /// event wiring here is the only link between the controls and the handlers above. Cancel
        /// carries DialogResult.Cancel, so it closes the dialog by itself, while OK has none and
        /// closes through OK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BiEchogramGridForm));
            this.groupBoxView = new GroupBox();
            this.checkRegionSurf = new CheckBox();
            this.checkSurfaceHorizontal = new CheckBox();
            this.checkSurfValues = new CheckBox();
            this.checkSurfGrid = new CheckBox();
            this.checkBotValues = new CheckBox();
            this.checkBottomGrid = new CheckBox();
            this.buttonHelp = new Button();
            this.buttonApply = new Button();
            this.Cancel = new Button();
            this.OK = new Button();
            this.groupBox1 = new GroupBox();
            this.checkRegionBott = new CheckBox();
            this.checkBottomHorizontal = new CheckBox();
            this.groupBoxDisplayValues = new GroupBox();
            this.labelSa = new Label();
            this.radioButtonDisplayValuesSL = new RadioButton();
            this.radioButtonDisplayValuesSA = new RadioButton();
            this.labelSL = new Label();
            this.groupBoxView.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxDisplayValues.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.groupBoxView, "groupBoxView");
            this.groupBoxView.TabStop = false;
            this.groupBoxView.Name = "groupBoxView";
            this.groupBoxView.Controls.Add(this.checkRegionSurf);
            this.groupBoxView.Controls.Add(this.checkSurfaceHorizontal);
            this.groupBoxView.Controls.Add(this.checkSurfValues);
            this.groupBoxView.Controls.Add(this.checkSurfGrid);
            resources.ApplyResources(this.checkRegionSurf, "checkRegionSurf");
            this.checkRegionSurf.Name = "checkRegionSurf";
            this.checkRegionSurf.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.checkSurfaceHorizontal, "checkSurfaceHorizontal");
            this.checkSurfaceHorizontal.Name = "checkSurfaceHorizontal";
            this.checkSurfaceHorizontal.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.checkSurfValues, "checkSurfValues");
            this.checkSurfValues.Name = "checkSurfValues";
            this.checkSurfValues.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.checkSurfGrid, "checkSurfGrid");
            this.checkSurfGrid.Name = "checkSurfGrid";
            this.checkSurfGrid.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.checkBotValues, "checkBotValues");
            this.checkBotValues.Name = "checkBotValues";
            this.checkBotValues.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.checkBottomGrid, "checkBottomGrid");
            this.checkBottomGrid.Name = "checkBottomGrid";
            this.checkBottomGrid.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.buttonHelp, "buttonHelp");
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new EventHandler(this.buttonApply_Click);
            resources.ApplyResources(this.Cancel, "Cancel");
            this.Cancel.DialogResult = DialogResult.Cancel;
            this.Cancel.Name = "Cancel";
            this.Cancel.Click += new EventHandler(this.Cancel_Click);
            resources.ApplyResources(this.OK, "OK");
            this.OK.Name = "OK";
            this.OK.Click += new EventHandler(this.OK_Click);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.TabStop = false;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Controls.Add(this.checkRegionBott);
            this.groupBox1.Controls.Add(this.checkBottomHorizontal);
            this.groupBox1.Controls.Add(this.checkBottomGrid);
            this.groupBox1.Controls.Add(this.checkBotValues);
            resources.ApplyResources(this.checkRegionBott, "checkRegionBott");
            this.checkRegionBott.Name = "checkRegionBott";
            this.checkRegionBott.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.checkBottomHorizontal, "checkBottomHorizontal");
            this.checkBottomHorizontal.Name = "checkBottomHorizontal";
            this.checkBottomHorizontal.CheckedChanged += new EventHandler(this.checGrid_CheckedChanged);
            resources.ApplyResources(this.groupBoxDisplayValues, "groupBoxDisplayValues");
            this.groupBoxDisplayValues.TabStop = false;
            this.groupBoxDisplayValues.Name = "groupBoxDisplayValues";
            this.groupBoxDisplayValues.Controls.Add(this.labelSa);
            this.groupBoxDisplayValues.Controls.Add(this.radioButtonDisplayValuesSL);
            this.groupBoxDisplayValues.Controls.Add(this.radioButtonDisplayValuesSA);
            this.groupBoxDisplayValues.Controls.Add(this.labelSL);
            resources.ApplyResources(this.labelSa, "labelSa");
            this.labelSa.Name = "labelSa";
            resources.ApplyResources(this.radioButtonDisplayValuesSL, "radioButtonDisplayValuesSL");
            this.radioButtonDisplayValuesSL.Name = "radioButtonDisplayValuesSL";
            this.radioButtonDisplayValuesSL.CheckedChanged += new EventHandler(this.radioButtonDisplayValuesSL_CheckedChanged);
            resources.ApplyResources(this.radioButtonDisplayValuesSA, "radioButtonDisplayValuesSA");
            this.radioButtonDisplayValuesSA.Name = "radioButtonDisplayValuesSA";
            this.radioButtonDisplayValuesSA.CheckedChanged += new EventHandler(this.radioButtonDisplayValuesSA_CheckedChanged);
            resources.ApplyResources(this.labelSL, "labelSL");
            this.labelSL.Name = "labelSL";
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxDisplayValues);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.groupBoxView);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BiEchogramGridForm";
            this.ShowInTaskbar = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.BiEchogramGridForm_Closing);
            this.groupBoxView.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBoxDisplayValues.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #region Windows Form Designer generated code

        private Container components;
        /// <summary>
        /// Holds the surface and region surface checkboxes, while groupBox1 holds the bottom and
        /// region bottom ones.
        /// </summary>
        private GroupBox groupBoxView;
        private CheckBox checkBotValues;
        private CheckBox checkBottomGrid;
        private CheckBox checkSurfValues;
        private CheckBox checkSurfGrid;
        private Button buttonHelp;
        private Button buttonApply;
        private Button Cancel;
        private Button OK;
        private GroupBox groupBox1;
        private CheckBox checkSurfaceHorizontal;
        private CheckBox checkBottomHorizontal;
        private CheckBox checkRegionSurf;
        private CheckBox checkRegionBott;
        private GroupBox groupBoxDisplayValues;
        private Label labelSa;
        private RadioButton radioButtonDisplayValuesSL;
        private RadioButton radioButtonDisplayValuesSA;
        private Label labelSL;
        #endregion
    }
}

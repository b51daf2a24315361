/*
 * Edits the calculation interval settings: which axis the interval follows (PING_NUMBER, TIME or
 * DISTANCE) and the span and unit for each. AcquireServices binds six parameter proxies under one
 * owner path into a ParameterProxySet, attaches the three span proxies to the up-down controls,
 * subscribes to axis and unit changes and polls current values. Proxy change events push values
 * into the radio buttons and unit combos, while user edits flow the other way and rescale the
 * shown number when a unit changes. Nothing is committed until AcceptChanges runs ApplyChanges,
 * and the Closing handler unsubscribes from and terminates the set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using System.Runtime.InteropServices;

namespace Lornevia.EchoSounderProcessing.CalculationMgr
{
	/// <summary>
	/// Main dialog for calculation interval.
	/// </summary>
	[ProgId("Lornevia.CalculationMgr.CalculationIntervalForm")]
	[Guid("EADF1331-2302-4b64-8A6B-D5E00E3114D7"), ComVisible(true)]
	public class CalculationIntervalForm : BaseForm
	{
        private RadioButton radioDistance;
        private RadioButton radioTime;
        private RadioButton radioPing;
        private Label label1;
        private NumericUpDown distanceUpDown;
        private NumericUpDown timeUpDown;
        private NumericUpDown pingUpDown;
        private ComboBox comboDistanceUnit;
        private ComboBox comboTimeUnit;
        private Label label2;

        /// <summary>
        /// Each proxy is bound in AcquireServices to one parameter under the same owner path; only
        /// the first three are attached to up-down controls, and the three IntParameterProxy fields
        /// are instead mirrored by hand through their ValueChangeEvent handlers.
        /// </summary>
        private GUIIntParameter pingInterval = new GUIIntParameter();
        private GUIDoubleParameter distanceInterval = new GUIDoubleParameter();
        private GUILongLongParameter timeInterval = new GUILongLongParameter();
        private IntParameterProxy intervalType = new IntParameterProxy();
        private IntParameterProxy distanceintervalUnit = new IntParameterProxy();
        private IntParameterProxy timeintervalUnit = new IntParameterProxy();

        /// <summary>
        /// Source name passed to PollValues when the form reads its initial values.
        /// </summary>
        private String dataSource = "Local";

		///<summary>
		///Required designer variable.
		///</summary>
		private System.ComponentModel.Container components = null;

		///<summary>
		///Clean up any resources being used.
		///</summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; the parameter set is terminated in the
			// Closing handler instead.
			if( disposing )
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}
        
        /// <summary>
		/// Required method for communication with other services.
		/// </summary>
		/// <param name="loc">Service locator used to aquire services on behalf of the form</param>
        protected override void AcquireServices(ServiceLocator loc, object[] parameters)
		{
			object obj = loc.LocateService(typeof(IParameterServer));
			IParameterServer ps = obj as IParameterServer;
			try
			{
				// The set must exist before any proxy is added, and it is what StateChanged,
				// HasChanges, PollValues and Terminate are later called on.
				paramSet = new ParameterProxySet(ps);
                // Every parameter path is this prefix plus a span or unit name, e.g. the ping span
                // is EKText.CalculationManagerString + "/" + EKText.PingSpanString.
                string ownerString = EKText.CalculationManagerString + "/";
                
                paramSet.Add(pingInterval.Initialize(ownerString + EKText.PingSpanString));
                paramSet.Add(distanceInterval.Initialize(ownerString + EKText.DistanceSpanString));
                paramSet.Add(intervalType.Initialize(ownerString + EKText.HorizontalAxisString));
				paramSet.Add(timeInterval.Initialize(ownerString + EKText.TimeSpanString));
                paramSet.Add(distanceintervalUnit.Initialize(ownerString + EKText.DistanceIntervalUnitString));
                paramSet.Add(timeintervalUnit.Initialize(ownerString + EKText.TimeIntervalUnitString));

				// Subscribed before polling so that changes caused by the poll already drive the
				// Apply button through ParameterSetStateChanged.
				paramSet.StateChanged += new StateChangeEventHandler(ParameterSetStateChanged);

                pingInterval.Attach(pingUpDown);
                distanceInterval.Attach(distanceUpDown);
                timeInterval.Attach(timeUpDown);

                intervalType.ParentForm = this; 
                distanceintervalUnit.ParentForm = this;
                timeintervalUnit.ParentForm = this;

                // These handlers copy axis and unit values from the proxies into the radio buttons
                // and combos, both for the initial poll and for later changes.
                intervalType.ValueChangeEvent += new ValueChangeEventHandler(this.IntervalValueChanged);
                distanceintervalUnit.ValueChangeEvent += new ValueChangeEventHandler(this.distanceIntervalUnitValueChanged);
                timeintervalUnit.ValueChangeEvent += new ValueChangeEventHandler(this.timeIntervalUnitValueChanged);
                // Polling may raise the value-change handlers above, which check a radio button
                // and set combo text; those UI handlers turn Apply on.
                paramSet.PollValues(dataSource);

                // Disabled last so the freshly loaded values do not count as user edits, however
                // the handlers run during the poll left it.
                ButtonApply.Enabled = false;
			}
			catch(Exception e)
			{
				// A failure is only logged, so the form can stay open with some proxies unbound or
				// unattached.
				MsgLog.LogDebugMessage("CalculationIntervalForm failed to get current data. "+e.Message);
			}
        }

		/// <summary>
		/// Required method for communication with other services.
		/// </summary>
        protected override void ReleaseServices()
		{
            // Undoes only the ParentForm links from AcquireServices; event subscriptions and the
            // parameter set are released in the Closing handler.
            intervalType.ParentForm = null;
            distanceintervalUnit.ParentForm = null;
            timeintervalUnit.ParentForm = null;
		}

        /// <summary>
        /// Called whenever parameter state change
        /// </summary>
		private void ParameterSetStateChanged(object sender, EventArgs e)
		{
            // Apply reflects real pending changes here, whereas the UI handlers below force it on
            // unconditionally.
            ButtonApply.Enabled = paramSet.HasChanges();
		}

        private void radioDistance_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton sendingButton = sender as RadioButton;
            // CheckedChanged fires on both checking and unchecking, so the up-down and unit combo
            // follow the sender's state and are disabled when another axis is chosen.
            distanceUpDown.Enabled = sendingButton.Checked;
            comboDistanceUnit.Enabled = sendingButton.Checked;
            ButtonApply.Enabled = true;
            intervalType.SetValue((int)enumViewAxis.DISTANCE);
        }

        private void radioTime_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton sendingButton = sender as RadioButton;
            timeUpDown.Enabled = sendingButton.Checked;
            comboTimeUnit.Enabled = sendingButton.Checked;
            ButtonApply.Enabled = true;
            intervalType.SetValue((int)enumViewAxis.TIME);
        }

        private void radioPing_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton sendingButton = sender as RadioButton;
            pingUpDown.Enabled = sendingButton.Checked;
            ButtonApply.Enabled = true;
            intervalType.SetValue((int)enumViewAxis.PING_NUMBER);
        }

        /// <summary>
        /// Wired only to timeUpDown's ValueChanged in InitializeComponent.
        /// </summary>
        private void OnUpDownChanged(object sender, EventArgs e)
        {
            ButtonApply.Enabled = true;
        }
        private void comboDistanceUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            decimal decTempValue = distanceUpDown.Value;
            // Selection is matched by comparing Text with Items at the enum's integer value, so
            // the combo item order must equal the enumDistanceUnit values.
            if (comboDistanceUnit.Text == (string)comboDistanceUnit.Items[(int)enumDistanceUnit.NmUnit])
            {
                enumDistanceUnit intervalUnit = (enumDistanceUnit)distanceintervalUnit.GetValue();
                // Converting only when the stored unit differs means a selection that already
                // matches the proxy, such as one just set by distanceIntervalUnitValueChanged, is
                // not converted a second time.
                if (intervalUnit != enumDistanceUnit.NmUnit)
                {
                    // Divides by 1852 (18520 / 10): a shown 3704 becomes 2.
                    distanceUpDown.Value = decTempValue / ((decimal)18520.0/(decimal)10.0);
                    distanceintervalUnit.SetValue((int)enumDistanceUnit.NmUnit);
                    distanceInterval.SetValue((double)distanceUpDown.Value);
                }

            }

            if (comboDistanceUnit.Text == (string)comboDistanceUnit.Items[(int)enumDistanceUnit.meterUnit])
            {
                enumDistanceUnit intervalUnit = (enumDistanceUnit)distanceintervalUnit.GetValue();
                if (intervalUnit != enumDistanceUnit.meterUnit)
                {
                    // Multiplies by 1852 and clamps to the control's Maximum of 10001, so 2
                    // becomes 3704 but 6 becomes 10001 rather than 11112.
                    distanceUpDown.Value = Math.Min(decTempValue * (decimal)18520.0/ (decimal)10.0, distanceUpDown.Maximum);
                    distanceintervalUnit.SetValue((int)enumDistanceUnit.meterUnit);
                    // The converted number is written to the distance proxy as well, so the stored
                    // span changes along with its unit.
                    distanceInterval.SetValue((double)distanceUpDown.Value);

                }
            }
            ButtonApply.Enabled=true;
        }

        private void comboTimeUnit_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same item-order rule as the distance combo, here against enumTimeUnit values.
            if (comboTimeUnit.Text == (string)comboTimeUnit.Items[(int)enumTimeUnit.MinuteUnit])
            {
                enumTimeUnit intervalUnit = (enumTimeUnit)timeintervalUnit.GetValue();
                if (intervalUnit != enumTimeUnit.MinuteUnit)
                {
                    timeUpDown.DecimalPlaces = 2;
                    timeUpDown.Increment = (decimal)0.01;
                    // scaleFactor turns the stored ulong into the shown number; under this factor
                    // a stored 36000000000 shows as 1.00.
                    timeInterval.scaleFactor = (decimal)1 / (decimal)36000000000;
                    timeintervalUnit.SetValue((int)enumTimeUnit.MinuteUnit);

                }
            }

            if (comboTimeUnit.Text == (string)comboTimeUnit.Items[(int)enumTimeUnit.SecondUnit])
            {
                enumTimeUnit intervalUnit = (enumTimeUnit)timeintervalUnit.GetValue();
                if (intervalUnit != enumTimeUnit.SecondUnit)
                {
                    timeUpDown.DecimalPlaces = 1;
                    timeUpDown.Increment = (decimal)0.1;
                    // A stored 600000000 shows as 1.0 under this factor and as 60 under the
                    // MilisecondsUnit factor.
                    timeInterval.scaleFactor = (decimal)1 / (decimal)600000000;
                    timeintervalUnit.SetValue((int)enumTimeUnit.SecondUnit);

                }
            }

            if (comboTimeUnit.Text == (string)comboTimeUnit.Items[(int)enumTimeUnit.MilisecondsUnit])
            {
                enumTimeUnit intervalUnit = (enumTimeUnit)timeintervalUnit.GetValue();
                if (intervalUnit != enumTimeUnit.MilisecondsUnit)
                {
                    timeUpDown.DecimalPlaces = 0;
                    timeUpDown.Increment = (decimal)1.0;
                    timeInterval.scaleFactor = (decimal)1 / (decimal)10000000;
                    timeintervalUnit.SetValue((int)enumTimeUnit.MilisecondsUnit);
                }
            }
            // Unlike the distance handler, only the display is rescaled from the unchanged stored
            // value; timeInterval itself is not written, e.g. a stored 1200000000 shows 2.0 under
            // SecondUnit and 0.03 under MinuteUnit.
            timeUpDown.Value = ((decimal)timeInterval.GetValue() * timeInterval.scaleFactor);
            ButtonApply.Enabled = true;

          }
        
        /// <summary>
        /// Commits the units first, then the spans, then the axis type; an exception stops the
        /// remaining calls and is only logged, so a partial commit is possible.
        /// </summary>
        private void ApplyChanges()
		{
            try
            {
                distanceintervalUnit.AcceptChanges();
                timeintervalUnit.AcceptChanges();
                distanceInterval.AcceptChanges();
                timeInterval.AcceptChanges();
                pingInterval.AcceptChanges();
                intervalType.AcceptChanges();
                return;
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("CalculationIntervalForm failed in ApplyChanges: " + ex.Message);
            }
		}

        /// <summary>
        /// Checking a radio raises its CheckedChanged handler, which enables that axis's controls;
        /// any value outside the three cases leaves the radios as they are.
        /// </summary>
        private void IntervalValueChanged(Object sender, ValueChangeEventArgs args)
        {
            enumViewAxis _intervalType = (enumViewAxis)intervalType.GetValue();
            switch (_intervalType)
            {

                case enumViewAxis.PING_NUMBER:
                    radioPing.Checked = true;
                    break;
                case enumViewAxis.TIME:
                    radioTime.Checked = true;
                    break;
                case enumViewAxis.DISTANCE:
                    radioDistance.Checked = true;
                    break;
            }
            return;
        }
        /// <summary>
        /// Selects the combo item for the stored unit; other values leave the selection unchanged.
        /// </summary>
        private void distanceIntervalUnitValueChanged(Object sender, ValueChangeEventArgs args)
        {
          
               enumDistanceUnit _distanceinterval = (enumDistanceUnit)distanceintervalUnit.GetValue();
              switch (_distanceinterval)
              {
                  case enumDistanceUnit.NmUnit:
                      comboDistanceUnit.Text = (string)comboDistanceUnit.Items[(int)enumDistanceUnit.NmUnit];
                   
                      break;
                  case enumDistanceUnit.meterUnit:
                      comboDistanceUnit.Text = (string)comboDistanceUnit.Items[(int)enumDistanceUnit.meterUnit];
                     break;
              }

            return;
        }
        /// <summary>
        /// Sets the combo, the scale factor and the shown number together from the stored value,
        /// using the same factors as comboTimeUnit_SelectedIndexChanged.
        /// </summary>
        private void timeIntervalUnitValueChanged(Object sender, ValueChangeEventArgs args)
        {
            enumTimeUnit _timeinterval = (enumTimeUnit)timeintervalUnit.GetValue();
            ulong _timeintervalValue = timeInterval.GetValue();
            switch (_timeinterval)
            {
                case enumTimeUnit.MinuteUnit:
                    comboTimeUnit.Text = (string)comboTimeUnit.Items[(int)enumTimeUnit.MinuteUnit];
                    timeInterval.scaleFactor = (decimal)1 / (decimal)36000000000;
                    timeUpDown.Value = timeInterval.scaleFactor * ((decimal)_timeintervalValue);
                    break;
                case enumTimeUnit.SecondUnit:
                    comboTimeUnit.Text = (string)comboTimeUnit.Items[(int)enumTimeUnit.SecondUnit];
                    timeInterval.scaleFactor = (decimal)1 / (decimal)600000000;
                    timeUpDown.Value = timeInterval.scaleFactor * ((decimal)_timeintervalValue);
                    break;
                case enumTimeUnit.MilisecondsUnit:
                    comboTimeUnit.Text = (string)comboTimeUnit.Items[(int)enumTimeUnit.MilisecondsUnit];
                    timeInterval.scaleFactor = (decimal)1 / (decimal)10000000;
                    timeUpDown.Value = timeInterval.scaleFactor * ((decimal)_timeintervalValue);
                    break;
            }

        }

        private void CalculationIntervalForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Removal with a new delegate works because delegates compare equal by target and
            // method.
            paramSet.StateChanged -= new StateChangeEventHandler(ParameterSetStateChanged);
            // Called on every close, including Cancel, after which the set is not used again by
            // this form.
            paramSet.Terminate();
        }

        #region Windows Form designer generated code
		///<summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalculationIntervalForm));
            this.radioDistance = new System.Windows.Forms.RadioButton();
            this.radioTime = new System.Windows.Forms.RadioButton();
            this.radioPing = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.distanceUpDown = new System.Windows.Forms.NumericUpDown();
            this.timeUpDown = new System.Windows.Forms.NumericUpDown();
            this.pingUpDown = new System.Windows.Forms.NumericUpDown();
            this.comboDistanceUnit = new System.Windows.Forms.ComboBox();
            this.comboTimeUnit = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.distanceUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pingUpDown)).BeginInit();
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
            // radioDistance
            // 
            resources.ApplyResources(this.radioDistance, "radioDistance");
            this.radioDistance.Name = "radioDistance";
            this.radioDistance.CheckedChanged += new System.EventHandler(this.radioDistance_CheckedChanged);
            // 
            // radioTime
            // 
            resources.ApplyResources(this.radioTime, "radioTime");
            this.radioTime.Name = "radioTime";
            this.radioTime.CheckedChanged += new System.EventHandler(this.radioTime_CheckedChanged);
            // 
            // radioPing
            // 
            resources.ApplyResources(this.radioPing, "radioPing");
            this.radioPing.Name = "radioPing";
            this.radioPing.CheckedChanged += new System.EventHandler(this.radioPing_CheckedChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // distanceUpDown
            // 
            this.distanceUpDown.DecimalPlaces = 1;
            this.distanceUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.distanceUpDown, "distanceUpDown");
            this.distanceUpDown.Maximum = new decimal(new int[] {
            10001,
            0,
            0,
            0});
            this.distanceUpDown.Name = "distanceUpDown";
            // 
            // timeUpDown
            // 
            this.timeUpDown.DecimalPlaces = 1;
            this.timeUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this.timeUpDown, "timeUpDown");
            this.timeUpDown.Maximum = new decimal(new int[] {
            7201,
            0,
            0,
            0});
            this.timeUpDown.Name = "timeUpDown";
            this.timeUpDown.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.timeUpDown.ValueChanged += new System.EventHandler(this.OnUpDownChanged);
            // 
            // comboDistanceUnit
            // 
            this.comboDistanceUnit.Items.AddRange(new object[] {
            resources.GetString("comboDistanceUnit.Items"),
            resources.GetString("comboDistanceUnit.Items1")});
            resources.ApplyResources(this.comboDistanceUnit, "comboDistanceUnit");
            this.comboDistanceUnit.Name = "comboDistanceUnit";
            this.comboDistanceUnit.SelectedIndexChanged += new System.EventHandler(this.comboDistanceUnit_SelectedIndexChanged);
            // 
            // comboTimeUnit
            // 
            this.comboTimeUnit.Items.AddRange(new object[] {
            resources.GetString("comboTimeUnit.Items"),
            resources.GetString("comboTimeUnit.Items1"),
            resources.GetString("comboTimeUnit.Items2")});
            resources.ApplyResources(this.comboTimeUnit, "comboTimeUnit");
            this.comboTimeUnit.Name = "comboTimeUnit";
            this.comboTimeUnit.SelectedIndexChanged += new System.EventHandler(this.comboTimeUnit_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // pingUpDown
            // 
            this.pingUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this.pingUpDown, "pingUpDown");
            this.pingUpDown.Maximum = new decimal(new int[] {
            2000,
            0,
            0,
            0});
            this.pingUpDown.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.pingUpDown.Name = "pingUpDown";
            this.pingUpDown.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // CalculationIntervalForm
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pingUpDown);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboTimeUnit);
            this.Controls.Add(this.comboDistanceUnit);
            this.Controls.Add(this.timeUpDown);
            this.Controls.Add(this.distanceUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.radioPing);
            this.Controls.Add(this.radioTime);
            this.Controls.Add(this.radioDistance);
            this.Name = "CalculationIntervalForm";
            this.ShowInTaskbar = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CalculationIntervalForm_Closing);
            this.Controls.SetChildIndex(this.radioDistance, 0);
            this.Controls.SetChildIndex(this.radioTime, 0);
            this.Controls.SetChildIndex(this.radioPing, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.distanceUpDown, 0);
            this.Controls.SetChildIndex(this.timeUpDown, 0);
            this.Controls.SetChildIndex(this.comboDistanceUnit, 0);
            this.Controls.SetChildIndex(this.comboTimeUnit, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.pingUpDown, 0);
            this.Controls.SetChildIndex(this.ButtonHelp, 0);
            this.Controls.SetChildIndex(this.ButtonCancel, 0);
            this.Controls.SetChildIndex(this.ButtonApply, 0);
            this.Controls.SetChildIndex(this.ButtonOk, 0);
            ((System.ComponentModel.ISupportInitialize)(this.distanceUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.timeUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pingUpDown)).EndInit();
            this.ResumeLayout(false);

		}
		
        /// <summary>
        /// Null until AcquireServices runs; ParameterSetStateChanged and the Closing handler assume
        /// it was created.
        /// </summary>
        private ParameterProxySet paramSet;
		#endregion

        #region Form methods
        /// <summary>
        /// Constructor
        /// </summary>
        public CalculationIntervalForm()
        {
            // All value controls start disabled and are enabled only by the CheckedChanged handler
            // of the selected axis radio.
            InitializeComponent();
            distanceUpDown.Enabled = false;
            comboDistanceUnit.Enabled = false;
            timeUpDown.Enabled = false;
            comboTimeUnit.Enabled = false;
            pingUpDown.Enabled = false;

            HelpId = "CalculationIntervalForm";

            // Runs after InitializeComponent, so it replaces the designer's 7201 maximum for the
            // time control.
            timeUpDown.Maximum = 90001;
        }

        /// <summary>
        /// Called when the user presses the OK button
        /// </summary>
		override protected bool AcceptChanges()
		{
			// Commits through ApplyChanges, whose failures are only logged, then always returns
			// false.
			ApplyChanges();
            return false;
		}
        #endregion
    }
}

using System;
using System.Linq;
using System.Windows.Forms;
using GlacialComponents.Controls;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.EchoSounderProcessing.CalculationMgr;
using Lornevia.EchoSounderViews.SounderViewForms;
using Lornevia.FormsAndControls.CommonForms;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The WinForms dialogs of 004, 006 and 051 opened through IFormControl as the core opens them,
    /// on the stand-in parameter server launched by ComponentManager. Run under Xvfb.
    /// </summary>
    public class WinFormsDialogTests
    {
        /// <summary> Presses OK on each message box that opens while the timer runs. </summary>
        internal static Timer MessageBoxOk()
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                {
                    box.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Choosing a channel and Open sets the channel window: the local edit carries the
        /// parameter's value list, which the form reads.
        /// </summary>
        [Fact]
        public void TemporaryFormMS70OpensTheChosenChannelWindow()
        {
            CommonFormsWinTests.WithLaunchedCore(manager =>
            {
                var screen = CommonFormsWinTests.Get<CommonFormsScreenStandIn>(manager);
                var form = new TemporaryFormMS70();
                CommonFormsWinTests.Open(form, manager);
                var list = SensorFormsTests.Control<ListBox>(form, "listBoxChannelWindow");
                Assert.Equal(new object[] { "38 kHz", "200 kHz" }, list.Items.Cast<object>().ToArray());

                list.SelectedIndex = 1;
                SensorFormsTests.Control<Button>(form, "buttonOpenWindow").PerformClick();

                Assert.Equal(new[] { "ChannelWindow=200 kHz" }, screen.Changed);
            });
        }

        /// <summary>
        /// A port that another sensor holds with another protocol: OK asks, and on OK releases the
        /// port from that sensor, sets the protocol to Ascii and gives the port to the sensor.
        /// </summary>
        [Fact]
        public void SoundVelocityPortOnAUsedPortReleasesItFromTheOtherSensor()
        {
            CommonFormsWinTests.WithLaunchedCore(manager =>
            {
                var sensors = CommonFormsWinTests.Get<FormsSensorIoStandIn>(manager);
                var io = CommonFormsWinTests.Get<CommonFormsSensorIoStandIn>(manager);
                sensors.SetParameter(EKText.SensorProviderString + "/GPS/PortNo", "Serial Port 1");
                io.SetParameter("HWPortManager/Serial Port 1/Protocol", "Nmea");
                sensors.Changed.Clear();
                io.Changed.Clear();
                var form = new SoundVelocityPort();
                CommonFormsWinTests.Open(form, manager);

                SensorFormsTests.Choose(SensorFormsTests.Control<ComboBox>(form, "comboBoxSoundVelocityPort"), "Serial Port 1");
                using (MessageBoxOk())
                {
                    CommonFormsWinTests.Ok(form);
                }

                Assert.Equal(new[] { EKText.SensorProviderString + "/GPS/PortNo=None" }, sensors.Changed);
                Assert.Equal(new[] { "HWPortManager/Serial Port 1/Protocol=Ascii", "Sensors/AML/PortNo=Serial Port 1" }, io.Changed);
            });
        }

        /// <summary> The user settings form opens with its placeholder images (1 and 11). </summary>
        [Fact]
        public void UserSettingFormOpensWithItsImageLists()
        {
            CommonFormsWinTests.WithLaunchedCore(manager =>
            {
                var form = new UserSettingForm();
                CommonFormsWinTests.Open(form, manager);

                Assert.True(form.Visible);
                Assert.Equal(1, SensorFormsTests.Control<ListView>(form, "listViewFactoryDefaults").LargeImageList.Images.Count);
                Assert.Equal(11, SensorFormsTests.Control<ListView>(form, "listViewUserSettings").LargeImageList.Images.Count);
                form.Close();
            });
        }

        /// <summary> The interpretation form shows the selected region's sA and its species. </summary>
        [Fact]
        public void InterpretationFormShowsTheSelectedRegion()
        {
            CommonFormsWinTests.WithLaunchedCore(manager =>
            {
                var form = new InterpretationForm();
                CommonFormsWinTests.Open(form, manager);

                Assert.Equal("Interpretation, 38 kHz", form.Text);
                Assert.Equal("1000", SensorFormsTests.Control<Label>(form, "labelTatalsA").Text);
                var list = SensorFormsTests.Control<GlacialList>(form, "glacialList1");
                Assert.Equal(new[] { "Herring", "Mackerel" }, list.Items.Cast<GLItem>().Select(item => item.Text).ToArray());
                ((IFormControl2)form).CloseForm();
            });
        }

        /// <summary> Apply and OK set the calculation manager's grid setting from the check boxes. </summary>
        [Fact]
        public void BiEchogramGridFormApplyAndOkSetTheGridSetting()
        {
            CalculationTests.WithLaunchedCalculation(c =>
            {
                var form = new BiEchogramGridForm();
                ((IFormControl)form).Initialize(new object[] { c.Manager });
                SensorFormsTests.Show(form);
                object grid;

                CalculationTests.Control<CheckBox>(form, "checkSurfGrid").Checked = true;
                CalculationTests.Control<Button>(form, "buttonApply").PerformClick();
                ((IParameterProviderDN)c.Calculation).GetParameter_r(EKText.GridSettingString, out grid, out _);
                Assert.Equal(0x1, grid);

                CalculationTests.Control<CheckBox>(form, "checkBottomGrid").Checked = true;
                CalculationTests.Control<Button>(form, "OK").PerformClick();
                Application.DoEvents();
                ((IParameterProviderDN)c.Calculation).GetParameter_r(EKText.GridSettingString, out grid, out _);
                Assert.Equal(0x101, grid);
            });
        }

        /// <summary>
        /// 6 nmi turned to metres (11112 m) stops at the field's maximum, 10001 m, which OK stores.
        /// </summary>
        [Fact]
        public void CalculationIntervalFormTurnsALongDistanceIntoTheLargestMetreValue()
        {
            CalculationTests.WithLaunchedCalculation(c =>
            {
                var form = new CalculationIntervalForm();
                ((IFormControl)form).Initialize(new object[] { c.Manager });
                SensorFormsTests.Show(form);
                CalculationTests.Control<RadioButton>(form, "radioDistance").Checked = true;
                var distance = CalculationTests.Control<NumericUpDown>(form, "distanceUpDown");
                distance.Value = 6;
                var combo = CalculationTests.Control<ComboBox>(form, "comboDistanceUnit");
                combo.SelectedIndex = combo.FindStringExact("m");
                Assert.Equal(10001m, distance.Value);
                CalculationTests.Control<Button>(form, "ButtonOk").PerformClick();
                Application.DoEvents();

                object span;
                c.Calculation.GetLogInterval((int)enumViewAxis.axisVesselDistance, out span, 1);
                Assert.Equal(10001.0, Convert.ToDouble(span));
            });
        }

        /// <summary>
        /// The interval by time: 2 typed in each unit (h, min, s) is stored as that many hours,
        /// minutes and seconds of 100-ns ticks.
        /// </summary>
        [Fact]
        public void CalculationIntervalFormSetsTheTimeIntervalInEachUnit()
        {
            CalculationTests.WithLaunchedCalculation(c =>
            {
                foreach (var unit in new[] { Tuple.Create("h", 36000000000L), Tuple.Create("min", 600000000L), Tuple.Create("s", 10000000L) })
                {
                    var form = new CalculationIntervalForm();
                    ((IFormControl)form).Initialize(new object[] { c.Manager });
                    SensorFormsTests.Show(form);
                    CalculationTests.Control<RadioButton>(form, "radioTime").Checked = true;
                    var combo = CalculationTests.Control<ComboBox>(form, "comboTimeUnit");
                    combo.SelectedIndex = combo.FindStringExact(unit.Item1);
                    CalculationTests.Control<NumericUpDown>(form, "timeUpDown").Value = 2;
                    CalculationTests.Control<Button>(form, "ButtonOk").PerformClick();
                    Application.DoEvents();

                    object span;
                    c.Calculation.GetLogInterval((int)enumViewAxis.axisTime, out span, 1);
                    // The hour factor (1/36000000000) is not exact in decimal: the stored value may be one tick short.
                    Assert.InRange(Convert.ToInt64(span), 2 * unit.Item2 - 1, 2 * unit.Item2);
                }
            });
        }
    }
}

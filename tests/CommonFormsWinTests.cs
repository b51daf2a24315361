using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GlacialComponents.Controls;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.OutputShared;
using Lornevia.CommonAndInterfaces.Interop.RegionManagement;
using Lornevia.CommonAndInterfaces.Interop.SurveyManagement;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.EchoSounderViews.SounderViewForms;
using Lornevia.FormsAndControls.CommonForms;
using Lornevia.SonarCoreStandIns;
using Xunit;
using SurveySpecies = Lornevia.CommonAndInterfaces.Interop.SurveyManagement.ISpecies;

namespace Lornevia.Tests
{
    /// <summary> The sensor IO control as SoundVelocityPort names it literally: the sound velocity sensor's port and the port protocols. </summary>
    public class CommonFormsSensorIoStandIn : FormsProviderStandIn
    {
        public CommonFormsSensorIoStandIn()
        {
            // The sound velocity test expects these two literal paths to change in order: first
            // the port's protocol to Ascii, then the sensor's port number.
            Str("Sensors/AML/PortNo", "None");
            Str("HWPortManager/Serial Port 1/Protocol", "None");
        }
    }

    /// <summary> The acoustic device synchroniser: its serial port. </summary>
    public class CommonFormsSynchroniserStandIn : FormsProviderStandIn
    {
        public CommonFormsSynchroniserStandIn()
        {
            // Starts at None; the synchronise test expects the single write SyncPort=Serial Port
            // 1.
            Str("SyncPort", "None");
        }
    }

    /// <summary> The screen manager: the sector view switch. </summary>
    public class CommonFormsScreenStandIn : FormsProviderStandIn
    {
        public CommonFormsScreenStandIn()
        {
            // Sector starts at 0; checking the sector view box in the MS70 dialog is expected to
            // write Sector=1.
            Int("Sector", 0);
            ParameterBase channelWindow = new StringParameter().Initialize("ChannelWindow", "ChannelWindow", "");
            // The attribute is attached before Add, so the parameter is registered with its
            // semicolon-separated value list of two channel names while its own value stays empty.
            channelWindow.AddAttribute("ValueList", "38 kHz;200 kHz");
            Add(channelWindow);
        }
    }

    /// <summary> A species of the survey database. </summary>
    public class CommonFormsSpecies : SurveySpecies
    {
        public CommonFormsSpecies(string name, int code) { CommonName = name; SpeciesCode = code; }
        public string CommonName { get; private set; }
        public int SpeciesCode { get; private set; }
        public int Purpose { get { return 1; } }
    }

    /// <summary> The survey manager and its database: two species, the current channel, the time axis and the species order. </summary>
    public class CommonFormsSurveyStandIn : FormsProviderStandIn, ISurveyManager, ISurveyDatabaseManager, ISurveyDatabase
    {
        public CommonFormsSurveyStandIn()
        {
            Str(EKText.CurrentChannelString, "38 kHz");
            Int(EKText.HorizontalAxisString, (int)enumViewAxis.TIME);
            Str(EKText.SpeciesSortOrderString, "");
        }

        public IList<SurveySpecies> Species
        {
            // A new array is built on each read; the codes 11 and 22 reappear as the first row of
            // the region's species assignment.
            get { return new SurveySpecies[] { new CommonFormsSpecies("Herring", 11), new CommonFormsSpecies("Mackerel", 22) }; }
        }

        /// <summary>
        /// Both observer methods do nothing, so no database change is ever reported to an observer.
        /// </summary>
        public void AddDatabaseChangeObserver(ISurveyDatabaseChangeObserver observer, int flags) { }
        public void RemoveDatabaseChangeObserver(ISurveyDatabaseChangeObserver observer) { }
    }

    /// <summary> A layer region of sA 1000 that keeps the species assignment written to it. </summary>
    public class CommonFormsRegion : IIntegrationRegion
    {
        public RegionType RegionType { get { return RegionType.LAYER; } }
        /// <summary>
        /// Keeps whatever the interpretation control assigns; the test reads it back as a float[,]
        /// of species codes and percentages.
        /// </summary>
        public object SpeciesAssignment { get; set; }
        public object GetChannelData(uint field, object channel) { return 0; }
        /// <summary>
        /// The sA is 1000 for every channel, layer and category, which is the total the
        /// interpretation control shows.
        /// </summary>
        public void GetSaValue(ref double sa, int channel, int layer, EchoIntegrationOutputConstants.SA_CATEGORY category) { sa = 1000.0; }
        public void GetExtension(uint axis, ref object start, ref object end, ref double upper, ref double lower)
        {
            // Only start and end are set, 60000 apart; upper and lower keep the caller's values.
            start = 13000000000000L;
            end = 13000000060000L;
        }
    }

    /// <summary> The region manager with one selected region; its region list change parameter. </summary>
    public class CommonFormsRegionStandIn : FormsProviderStandIn, IRegionManager
    {
        /// <summary>
        /// One readonly instance, handed out by every GetSelectedRegion call, so the test can
        /// inspect what the control wrote to it.
        /// </summary>
        public readonly CommonFormsRegion Region = new CommonFormsRegion();

        public CommonFormsRegionStandIn()
        {
            // The region list change parameter starts at 0.
            Int(EKText.RegionListChangeString, 0);
        }

        public void GetSelectedRegion(ref object region) { region = Region; }
    }

    /// <summary>
    /// 006's WinForms dialogs on the parameter server stand-in launched by ComponentManager (one
    /// setting changed, OK writes it), 006's XBT profile reader, and 051's interpretation control
    /// on stand-in region data. Run under Xvfb.
    /// </summary>
    public class CommonFormsWinTests
    {

        private static string Config()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<" + EKText.SensorIOControlString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.FormsSensorIoStandIn\" StartOrder=\"10\"/>" +
            "<SensorIOControl Type=\"Lornevia.Tests.dll;Lornevia.Tests.CommonFormsSensorIoStandIn\" StartOrder=\"10\"/>" +
            "<AcousticDeviceSynchroniser Type=\"Lornevia.Tests.dll;Lornevia.Tests.CommonFormsSynchroniserStandIn\" StartOrder=\"10\"/>" +
            "<ScreenManager Type=\"Lornevia.Tests.dll;Lornevia.Tests.CommonFormsScreenStandIn\" StartOrder=\"10\"/>" +
            "<" + EKText.SurveyManagerString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.CommonFormsSurveyStandIn\" StartOrder=\"10\"/>" +
            "<" + EKText.RegionManagerString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.CommonFormsRegionStandIn\" StartOrder=\"10\"/>" +
            "</Components></ApplicationConfiguration>";
        }

        internal static void WithLaunchedCore(Action<ComponentManager> test)
        {
            // Attribute keys must be supplied before any parameter is built, and logging is reset
            // so earlier tests leave no logger behind.
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            // The temporary folder serves as the installation root, and the global storage is an
            // empty configuration.
            manager.InstallationRootCatalog = Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config());
            try
            {
                // A failed launch fails the test before it runs; the finally block still shuts
                // down whatever was started and resets logging again.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        internal static T Get<T>(ComponentManager manager)
        {
            return (T)manager.GetService(typeof(T));
        }

        /// <summary>
        /// The dialog gets the manager as the only element of its initialisation array, then is
        /// shown.
        /// </summary>
        internal static void Open(Form form, ComponentManager manager)
        {
            ((IFormControl)form).Initialize(new object[] { manager });
            SensorFormsTests.Show(form);
        }

        internal static void Ok(Form form)
        {
            // Pumping messages after the click lets the OK handlers finish their parameter writes
            // before the test asserts.
            SensorFormsTests.Control<Button>(form, "ButtonOk").PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// A serial port is Ascii protocol for the sound velocity sensor: OK sets the protocol, then the port. A port
        /// without a protocol (None) is free: the sensor that names it keeps it, unasked.
        /// </summary>
        [Fact]
        public void SoundVelocityPortOkSetsTheSerialPortToAsciiAndSelectsIt()
        {
            WithLaunchedCore(manager =>
            {
                var io = Get<CommonFormsSensorIoStandIn>(manager);
                var sensors = Get<FormsSensorIoStandIn>(manager);
                // The GPS sensor is also set to Serial Port 1, then the record is cleared, so the
                // later empty check shows that the dialog leaves the GPS sensor's port untouched.
                sensors.SetParameter(EKText.SensorProviderString + "/GPS/PortNo", "Serial Port 1");
                sensors.Changed.Clear();
                var form = new SoundVelocityPort();
                Open(form, manager);

                SensorFormsTests.Choose(SensorFormsTests.Control<ComboBox>(form, "comboBoxSoundVelocityPort"), "Serial Port 1");
                using (WinFormsDialogTests.MessageBoxOk())
                {
                    Ok(form);
                }

                Assert.Empty(sensors.Changed);
                Assert.Equal(new[] { "HWPortManager/Serial Port 1/Protocol=Ascii", "Sensors/AML/PortNo=Serial Port 1" }, io.Changed);
            });
        }

        /// <summary> Only serial ports are offered; OK writes the chosen one. </summary>
        [Fact]
        public void SynchronizeFormListsSerialPortsOnlyAndOkWritesTheSyncPort()
        {
            WithLaunchedCore(manager =>
            {
                var sync = Get<CommonFormsSynchroniserStandIn>(manager);
                var form = new SynchronizeForm();
                Open(form, manager);
                var combo = SensorFormsTests.Control<ComboBox>(form, "comboBoxSynchronizePort");
                // FindStringExact returns -1 when no item matches, so the LAN port is not offered.
                Assert.Equal(-1, combo.FindStringExact("Lan Port 1"));

                SensorFormsTests.Choose(combo, "Serial Port 1");
                Ok(form);

                Assert.Equal(new[] { "SyncPort=Serial Port 1" }, sync.Changed);
            });
        }

        [Fact]
        public void TemporaryFormMS70OkWritesTheSectorView()
        {
            WithLaunchedCore(manager =>
            {
                var screen = Get<CommonFormsScreenStandIn>(manager);
                var form = new TemporaryFormMS70();
                Open(form, manager);

                SensorFormsTests.Control<CheckBox>(form, "checkBoxSectorView").Checked = true;
                Ok(form);

                Assert.Equal(new[] { "Sector=1" }, screen.Changed);
            });
        }

        /// <summary> ME70's dialog holds only launch buttons: it opens and OK closes it. </summary>
        [Fact]
        public void TemporaryFormME70OpensAndOkClosesIt()
        {
            WithLaunchedCore(manager =>
            {
                var form = new TemporaryFormME70();
                Open(form, manager);
                Assert.True(form.Visible);

                Ok(form);

                Assert.Equal(DialogResult.OK, form.DialogResult);
            });
        }

        private static string WriteProfile(params string[] rows)
        {
            // A GUID in N format makes the file name unique in the shared temporary folder.
            string file = Path.Combine(Path.GetTempPath(), "h33_profile_" + Guid.NewGuid().ToString("N") + ".edf");
            // Three header lines, a comment, the salinity and the column headings, come before the
            // data rows of depth, temperature and sound speed.
            var lines = new List<string> { "// XBT probe", "Water salinity: 35.0 psu", "Depth (m)  Temperature (C)  Sound Velocity (m/s)" };
            lines.AddRange(rows);
            File.WriteAllLines(file, lines);
            return file;
        }

        [Fact]
        public void XbtReadsTheProfileFileIntoDepthSoundSpeedPairs()
        {
            string file = WriteProfile("0.0 12.0 1495.0", "10.0 11.0 1492.0", "50.0 8.0 1485.0");
            try
            {
                var xbt = new XBT();
                Assert.True(xbt.ReadProfile(file));

                // The profile flattens the rows into depth and sound speed pairs; temperatures are
                // dropped.
                Assert.Equal(new[] { 0.0, 1495.0, 10.0, 1492.0, 50.0, 1485.0 }, xbt.SoundSpeedProfile);
                // Worked means: (1495 + 1492 + 1485) / 3 = 1490.667 m/s and (12 + 11 + 8) / 3 =
                // 10.333 C.
                Assert.Equal(1490.667, xbt.MeanSoundSpeed, 3);
                Assert.Equal(10.333, xbt.MeanTemperature, 3);
                Assert.True(xbt.HasSalinity);
                // The salinity comes from the header line, 35.0 psu.
                Assert.Equal(35.0, xbt.MeanSalinity);
                Assert.Equal(file, xbt.ProfileName);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary> One sound speed outside 1400..1700 m/s rejects the whole file; a steep jump only drops its point. </summary>
        [Fact]
        public void XbtRejectsAnOutOfRangeSpeedAndDropsAJump()
        {
            // In the bad file, 1750 m/s is above the 1700 limit. In the jump file, speed rises 155
            // m/s over 1 m, from 1495 to 1650.
            string bad = WriteProfile("0.0 12.0 1495.0", "10.0 11.0 1750.0");
            string jump = WriteProfile("0.0 12.0 1495.0", "1.0 11.0 1650.0", "20.0 8.0 1490.0");
            try
            {
                var xbt = new XBT();
                Assert.False(xbt.ReadProfile(bad));
                Assert.False(xbt.HasProfile);

                // The same instance reads again after a rejection, and the dropped 1650 point
                // leaves the depths 0 and 20.
                Assert.True(xbt.ReadProfile(jump));
                Assert.Equal(new[] { 0.0, 1495.0, 20.0, 1490.0 }, xbt.SoundSpeedProfile);
            }
            finally
            {
                File.Delete(bad);
                File.Delete(jump);
            }
        }

        /// <summary> A row with an unreadable value, or a first depth out of range, is skipped; the rest of the file is read. </summary>
        [Fact]
        public void XbtSkipsAnUnreadableRowAndAnOutOfRangeFirstDepth()
        {
            // The first file has n/a as a temperature, and the second starts at depth -1.0.
            string unreadable = WriteProfile("0.0 12.0 1495.0", "5.0 n/a 1493.0", "10.0 11.0 1492.0");
            string negative = WriteProfile("-1.0 12.0 1495.0", "0.0 12.0 1495.0", "10.0 11.0 1492.0");
            try
            {
                var xbt = new XBT();
                Assert.True(xbt.ReadProfile(unreadable));
                Assert.Equal(new[] { 0.0, 1495.0, 10.0, 1492.0 }, xbt.SoundSpeedProfile);

                // Each read replaces the previous profile, so the second file gives the same two
                // pairs as the first.
                Assert.True(xbt.ReadProfile(negative));
                Assert.Equal(new[] { 0.0, 1495.0, 10.0, 1492.0 }, xbt.SoundSpeedProfile);
            }
            finally
            {
                File.Delete(unreadable);
                File.Delete(negative);
            }
        }

        private static void Slide(GlacialList list, int row, int percent)
        {
            // Sub-item 2 of each row hosts a PercentSlider whose first child is its TrackBar;
            // setting Value raises its change handling, which DoEvents lets run.
            var slider = (PercentSlider)list.Items[row].SubItems[2].Control;
            ((TrackBar)slider.Controls[0]).Value = percent;
            Application.DoEvents();
        }

        /// <summary>
        /// The region's sA (1000) assigned to two species: 30 % and 50 % give 800 assigned and the
        /// region keeps both shares; asking more than is left is cut to the remainder (100 %).
        /// </summary>
        [Fact]
        public void InterpretationAssignsTheRegionsSaToTwoSpeciesAndTheSharesAddUp()
        {
            WithLaunchedCore(manager =>
            {
                var region = Get<CommonFormsRegionStandIn>(manager).Region;
                var control = new InterpretationControl();
                var host = new Form();
                host.Controls.Add(control);
                SensorFormsTests.Show(host);
                ((IObjectRunControl)control).AcquireServices(manager);
                ((IObjectRunControl)control).Start();
                Application.DoEvents();
                var list = SensorFormsTests.Control<GlacialList>(control, "glacialList1");
                Assert.Equal("Herring", list.Items[0].Text);
                Assert.Equal("1000", SensorFormsTests.Control<Label>(control, "labelTatalsA").Text);

                // Herring at 30 % and Mackerel at 50 % make 80 % of 1000, the 800 assigned.
                Slide(list, 0, 30);
                Slide(list, 1, 50);

                var shares = (float[,])region.SpeciesAssignment;
                Assert.Equal(new float[,] { { 11, 22 }, { 30, 50 } }, shares);
                Assert.Equal("800", SensorFormsTests.Control<Label>(control, "labelAssignedsA").Text);

                // Only 70 % is left after Herring's 30, so the 90 requested is cut to 70, giving
                // 100 % and 1000 assigned.
                Slide(list, 1, 90);

                shares = (float[,])region.SpeciesAssignment;
                Assert.Equal(100f, shares[1, 0] + shares[1, 1]);
                Assert.Equal("1000", SensorFormsTests.Control<Label>(control, "labelAssignedsA").Text);
                ((IObjectRunControl)control).Stop();
                host.Close();
            });
        }
    }
}

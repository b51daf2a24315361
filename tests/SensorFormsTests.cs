/*
 * Launches ParameterServer and StatusMessageLogger through ComponentManager, together with five
 * parameter-providing components under the names the sensor dialogs look up. Each test then opens
 * one dialog on that manager, changes one control and presses OK. FormsProviderStandIn supplies
 * the registration helpers and the Changed record, and each subclass only declares its parameters
 * in its constructor. The tests reach the dialogs' non-public controls by reflection through
 * Control, and run queued UI work with Show and Choose. Finally they compare a component's Changed
 * list with the writes the dialog should have made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.EquipmentManagement.Trawl;
using Lornevia.SensorIoManagement.PortSetup;
using Lornevia.ShipAndEnvironmentData.Motion;
using Lornevia.ShipAndEnvironmentData.Navigation;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// A component publishing string, int and double parameters under names that may hold
    /// slashes ("Serial Port 1/Baudrate"), and keeping every write it receives as "name=value".
    /// </summary>
    public class FormsProviderStandIn : ParameterProviderComponent
    {
        /// <summary>
        /// Each write received through ParameterChanged, stored as "name=value" with the full
        /// slash-holding parameter name, for example the port provider prefix followed by "Serial
        /// Port 1/Baudrate=9600".
        /// </summary>
        public readonly List<string> Changed = new List<string>();

        /// <summary>
        /// Runs once, before the first instance of this class or of any subclass is built, so
        /// Supply precedes every parameter registration.
        /// </summary>
        static FormsProviderStandIn()
        {
            ParameterAttributeKeys.Supply();
            ParameterAttributeKeys.Supply();
        }

        public FormsProviderStandIn()
        {
            ParameterChanged += (sender, args) => Changed.Add(args.Name + "=" + args.Value);
        }

        /// <summary>
        /// Str, Int and Dbl each register one parameter and use its name as the description too. A
        /// name containing slashes stays a single parameter on this component, and the dialogs'
        /// nested paths match it as a whole.
        /// </summary>
        protected void Str(string name, string value)
        {
            Add(new StringParameter().Initialize(name, name, value));
        }

        protected void Int(string name, int value)
        {
            Add(new IntParameter().Initialize(name, name, value));
        }

        /// <summary>
        /// Dbl passes the fixed arguments 0.0 and 10000.0, with value repeated as the last
        /// argument.
        /// </summary>
        protected void Dbl(string name, double value)
        {
            Add(new DoubleParameter().Initialize(name, name, value, 0.0, 10000.0, value));
        }
    }

    /// <summary>
    /// The core's sensor IO control: the port provider (a serial and a LAN port) and the sensor
    /// provider (the sensors' ports and talkers). Its component name is the SensorIOControl key.
    /// </summary>
    public class FormsSensorIoStandIn : FormsProviderStandIn
    {
        public FormsSensorIoStandIn()
        {
            // Port parameters sit under the port provider prefix and sensor parameters under the
            // sensor provider prefix, both on this one component.
            string pp = EKText.PortProviderString + "/";
            string sp = EKText.SensorProviderString + "/";
            string motionBinary = EKText.MotionBinaryString;
            string motionAscii = EKText.MotionAsciiString;
            // The comma-separated lists name the sensors and the ports. The tests expect "Serial
            // Port 1" to be offered in the dialogs' port choices and listed by the search dialog
            // as the defined port.
            Str("AvailableSensors", "GPS,Gyro,SpeedLog,DistanceLog," + motionBinary + "," + motionAscii + ",ITI,Ifremer,PI30");
            Str(pp + "AvailablePorts", "Serial Port 1,Lan Port 1");
            Str(pp + "AvailableSerialPorts", "Serial Port 1");
            // Empty command parameters. The search test expects no write to
            // Execute_DeleteSerialPort when OK is pressed.
            Str(pp + "Execute_CreateSerialPort", "");
            Str(pp + "Execute_DeleteSerialPort", "");
            Str(pp + "Serial Port 1/Baudrate", "4800");
            Str(pp + "Serial Port 1/Databit", "8");
            Str(pp + "Serial Port 1/Parity", "None");
            Str(pp + "Serial Port 1/PortNo", "COM1");
            Str(pp + "Serial Port 1/Protocol", "None");
            Str(pp + "Serial Port 1/RxCharTimeout", "10");
            Str(pp + "Lan Port 1/LocalPort", "4001");
            Str(pp + "Lan Port 1/RemoteIpAddress", "127.0.0.1");
            Str(pp + "Lan Port 1/RemotePort", "4002");
            Str(pp + "Lan Port 1/Protocol", "None");
            // Every sensor starts unassigned, with both its port and its preferred talker set to
            // "None".
            foreach (string sensor in new[] { "GPS", "Gyro", "SpeedLog", "DistanceLog", motionBinary, motionAscii, "ITI", "Ifremer", "PI30" })
            {
                Str(sp + sensor + "/PortNo", "None");
                Str(sp + sensor + "/PreferedTalkerID", "None");
            }
        }
    }

    /// <summary> The sounder operation control: the operation mode (0, not running). </summary>
    public class FormsOperationStandIn : FormsProviderStandIn
    {
        public FormsOperationStandIn()
        {
            Int(EKText.OperationModeString, 0);
        }
    }

    /// <summary> The sensor data subscription manager under its key name: no stabilisation. </summary>
    public class FormsStabilisationStandIn : FormsProviderStandIn
    {
        public FormsStabilisationStandIn()
        {
            Str(EKText.StabilisationString, "None");
        }
    }

    /// <summary> The sensor data subscription manager as TrawlForm names it: the trawl system. </summary>
    public class FormsTrawlSystemStandIn : FormsProviderStandIn
    {
        public FormsTrawlSystemStandIn()
        {
            Str("TrawlSystem", "ITI");
        }
    }

    /// <summary> The equipment manager: the selected equipment and the trawl's manual values. </summary>
    public class FormsEquipmentStandIn : FormsProviderStandIn
    {
        public FormsEquipmentStandIn()
        {
            // Trawl1 is the selected equipment, and its automatic flags and manual values are
            // keyed under that name.
            Str("SelectedEquipment", "Trawl1");
            Int("Trawl1/OpeningAuto", 1);
            Int("Trawl1/DistanceAuto", 1);
            Dbl("Trawl1/OpeningValManual", 20.0);
            Dbl("Trawl1/DistanceValManual", 300.0);
        }
    }

    /// <summary>
    /// The WinForms sensor dialogs (039 port set-up and search, 037 navigation, 033 motion, 058
    /// trawl) opened on the parameter server stand-in launched by ComponentManager: one setting
    /// is changed, OK is pressed, and the write reaches the providing component. Run under Xvfb.
    /// </summary>
    public class SensorFormsTests
    {
        /// <summary>
        /// Component element names are the EKText keys the dialogs look up. The trawl-system
        /// component is registered under the literal name "SensorDataSubscriptionManager" and the
        /// stabilisation one under the EKText key.
        /// </summary>
        private static string Config()
        {
            return
            "<ApplicationConfiguration><Components>" +
            "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
            "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
            "<" + EKText.SensorIOControlString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.FormsSensorIoStandIn\" StartOrder=\"10\"/>" +
            "<" + EKText.SounderOperationControlString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.FormsOperationStandIn\" StartOrder=\"10\"/>" +
            "<" + EKText.SensorDataSubscriptionManagerString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.FormsStabilisationStandIn\" StartOrder=\"10\"/>" +
            "<SensorDataSubscriptionManager Type=\"Lornevia.Tests.dll;Lornevia.Tests.FormsTrawlSystemStandIn\" StartOrder=\"10\"/>" +
            "<EquipmentMgr Type=\"Lornevia.Tests.dll;Lornevia.Tests.FormsEquipmentStandIn\" StartOrder=\"10\"/>" +
            "</Components></ApplicationConfiguration>";
        }

        /// <summary>
        /// Follows the same launch pattern as the parameter server tests, with an explicit Supply
        /// call before launch, and is internal so other classes in the assembly can use it. The
        /// finally block shuts down and resets MsgLog even after a failed assertion.
        /// </summary>
        internal static void WithLaunchedCore(Action<ComponentManager> test)
        {
            ParameterAttributeKeys.Supply();
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(Config());
            try
            {
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// Finds a control field by name, walking from the form's own type up through its base
        /// types, because GetField on a derived type does not return private fields declared in a
        /// base class. When no type in the chain has the field, it throws MissingFieldException
        /// naming the form type.
        /// </summary>
        internal static T Control<T>(object form, string name)
        {
            Type type = form.GetType();
            while (type != null)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(form);
                }
                type = type.BaseType;
            }
            throw new MissingFieldException(form.GetType().Name, name);
        }

        /// <summary> Shows the form modeless and lets the queued invocations run. </summary>
        internal static void Show(Form form)
        {
            form.Show();
            Application.DoEvents();
        }

        /// <summary> A choice made by the operator: SelectionChangeCommitted follows the selection. </summary>
        internal static void Choose(ComboBox combo, string item)
        {
            // Setting SelectedIndex from code does not raise SelectionChangeCommitted, so the
            // protected OnSelectionChangeCommitted is invoked by reflection and the form reacts as
            // if an operator had chosen. FindStringExact returns -1 for a missing item, which
            // clears the selection.
            combo.SelectedIndex = combo.FindStringExact(item);
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(combo, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        private static T Get<T>(ComponentManager manager)
        {
            // Components are served under their concrete types, so each test fetches exactly the
            // provider whose Changed list it inspects.
            return (T)manager.GetService(typeof(T));
        }

        [Fact]
        public void SerialPortSetupShowsThePortAndOkWritesTheNewBaudRate()
        {
            WithLaunchedCore(manager =>
            {
                var io = Get<FormsSensorIoStandIn>(manager);
                // Takes the port name, the "Local" prefix and the manager. The label and the combo
                // then show the provider's initial values COM1 and 4800.
                var form = new SerialPortSetupForm("Serial Port 1", "Local", manager);
                Show(form);
                Assert.Equal("COM1", Control<Label>(form, "labelComPort").Text);
                Assert.Equal("4800", Control<ComboBox>(form, "comboBoxBaudRate").Text);

                Choose(Control<ComboBox>(form, "comboBoxBaudRate"), "9600");
                // Changed holds only the baud rate, so OK writes just the changed setting and
                // leaves DialogResult at OK.
                Control<Button>(form, "OK").PerformClick();

                Assert.Equal(new[] { EKText.PortProviderString + "/Serial Port 1/Baudrate=9600" }, io.Changed);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            });
        }

        [Fact]
        public void LanPortSetupForAnOutputOkWritesTheRemotePort()
        {
            WithLaunchedCore(manager =>
            {
                var io = Get<FormsSensorIoStandIn>(manager);
                // The two booleans and the path string are passed as they stand. With these
                // arguments the local port box is disabled, while the remote address and port come
                // from the provider.
                var form = new LanPortSetupForm("Lan Port 1", "Local", manager, false, true, "W10/W11/01/");
                Show(form);
                Assert.Equal("127.0.0.1", Control<TextBox>(form, "textBoxRemoteIpAddress").Text);
                Assert.False(Control<TextBox>(form, "textBoxLocalPort").Enabled);

                // Setting Text directly is enough for a text box; OK then writes only the remote
                // port.
                Control<TextBox>(form, "textBoxRemotePort").Text = "5002";
                Control<Button>(form, "OK").PerformClick();

                Assert.Equal(new[] { EKText.PortProviderString + "/Lan Port 1/RemotePort=5002" }, io.Changed);
            });
        }

        /// <summary>
        /// The WMI search finds no port here (System.Management has no WMI on Linux): the failure
        /// is logged and the search is not complete, so OK deletes no defined serial port.
        /// </summary>
        [Fact]
        public void SerialPortSearchWithoutWmiListsTheDefinedPortAndOkKeepsIt()
        {
            WithLaunchedCore(manager =>
            {
                var io = Get<FormsSensorIoStandIn>(manager);
                var form = new SerialPortSearchForm();
                ((IFormControl)form).Initialize(new object[] { manager });
                Show(form);
                var existing = Control<ListBox>(form, "listBoxExistingPorts");
                Assert.Equal(new object[] { "Serial Port 1 (COM1)" }, existing.Items.Cast<object>());
                // The one-second pause followed by DoEvents gives the form's search time to finish
                // and its queued updates time to run. Only then is the detected-ports list
                // checked, and it is expected to be empty.
                System.Threading.Thread.Sleep(1000);
                Application.DoEvents();
                Assert.Empty(Control<ListBox>(form, "listBoxDetectedComPorts").Items);

                Control<Button>(form, "ButtonOk").PerformClick();

                // No write at all, so the defined serial port is not deleted.
                Assert.Empty(io.Changed);
            });
        }

        [Fact]
        public void NavigationFormOkWritesTheHeadingTalker()
        {
            WithLaunchedCore(manager =>
            {
                var io = Get<FormsSensorIoStandIn>(manager);
                var form = new NavigationForm();
                ((IFormControl)form).Initialize(new object[] { manager });
                Show(form);
                // The heading port starts at "None", and the defined serial port is among the
                // choices offered.
                Assert.Equal("None", Control<ComboBox>(form, "comboBoxHeadingPort").Text);
                Assert.Contains("Serial Port 1", Control<ComboBox>(form, "comboBoxHeadingPort").Items.Cast<object>());

                // Only the talker changes, and OK writes it to the Gyro sensor's PreferedTalkerID.
                Control<TextBox>(form, "textBoxHeadingTalker").Text = "HC";
                Control<Button>(form, "OK").PerformClick();

                Assert.Equal(new[] { EKText.SensorProviderString + "/Gyro/PreferedTalkerID=HC" }, io.Changed);
            });
        }

        [Fact]
        public void MotionFormOkPutsTheBinarySensorOnTheChosenPortWithItsProtocol()
        {
            WithLaunchedCore(manager =>
            {
                var io = Get<FormsSensorIoStandIn>(manager);
                var stabilisation = Get<FormsStabilisationStandIn>(manager);
                var form = new MotionForm();
                ((IFormControl)form).Initialize(new object[] { manager });
                Show(form);
                Assert.Equal("None", Control<ComboBox>(form, "comboBoxMotionPort").Text);

                // Assigning SelectedItem raises SelectedIndexChanged. After DoEvents the protocol
                // combo shows "Lornevia EM3000", which OK writes as the port's protocol value
                // "EM3000".
                Control<ComboBox>(form, "comboBoxMotionPort").SelectedItem = "Serial Port 1";
                Application.DoEvents();
                Assert.Equal("Lornevia EM3000", Control<ComboBox>(form, "comboBoxMotionProtocol").Text);
                Control<Button>(form, "OK").PerformClick();

                // OK writes to two components. The port protocol and the binary motion sensor's
                // port go to the sensor IO component, and the stabilisation source becomes the
                // binary motion sensor on the subscription manager. Contains is used for the IO
                // writes because only these two are required, while the stabilisation list must
                // match exactly.
                Assert.Contains(EKText.PortProviderString + "/Serial Port 1/Protocol=EM3000", io.Changed);
                Assert.Contains(EKText.SensorProviderString + "/" + EKText.MotionBinaryString + "/PortNo=Serial Port 1", io.Changed);
                Assert.Equal(new[] { EKText.StabilisationString + "=" + EKText.MotionBinaryString }, stabilisation.Changed);
            });
        }

        [Fact]
        public void TrawlFormOkWritesTheChosenTrawlSystem()
        {
            WithLaunchedCore(manager =>
            {
                var trawlSystem = Get<FormsTrawlSystemStandIn>(manager);
                var form = new TrawlForm();
                ((IFormControl)form).Initialize(new object[] { manager });
                Show(form);
                // The trawl system starts at "ITI", read from the trawl-system component.
                Assert.Equal("ITI", Control<ComboBox>(form, "comboBoxTrawlSystem").Text);

                Control<ComboBox>(form, "comboBoxTrawlSystem").SelectedItem = "Ifremer";
                Application.DoEvents();
                Control<Button>(form, "OK").PerformClick();

                // Choosing "Ifremer" and pressing OK writes exactly that one value.
                Assert.Equal(new[] { "TrawlSystem=Ifremer" }, trawlSystem.Changed);
            });
        }
    }
}

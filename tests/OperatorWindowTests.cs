/*
 * Starts the operator program's component set in-process from an edited copy of the shipped
 * SonarOperator.xml, then checks paths between components through the resulting service provider.
 * WithOperatorStart rewrites the configuration, saves it under a temporary root and points the
 * static ApplicationProperties.ApplicationRootPath there. It then constructs the launcher, loads
 * state, runs the check, shuts down, restores the root and deletes the per-run data folder.
 * MainFrameStandIn's state load builds the FormLauncher that the third test probes with
 * ServicesRecordingForm. The other two tests set parameters through IParameterServerDN and observe
 * the window's MenuPinned and the skin manager's background and change notifications.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Lornevia.ApplicationManagement.LorneviaApplication;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.MenuManagement;
using RegistryStoreRestore;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// In MainFrame's place (WPF, not in Mono) under the name the operator configuration gives it: its MenuPinned
    /// parameter, and its state load making the form launcher with the integrator, as MainFrame's LoadState_r does.
    /// </summary>
    public class MainFrameStandIn : ParameterProviderComponent, IPersistStateDN
    {
        /// <summary>
        /// Defaults to true, so the first test's expected false can only come from the parameter it
        /// sets.
        /// </summary>
        public readonly BoolParameter MenuPinned = new BoolParameter();

        public MainFrameStandIn()
        {
            // Registered under the name MenuPinned; the test addresses it through the component's
            // configured name as Local/WindowManager/MenuPinned.
            Add(MenuPinned.Initialize("MenuPinned", "Menu locked on screen (not floating)", true));
        }

        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // The FormLauncher is built only for its effect, and the reference is dropped. Its
            // storage is a clone of the FormLauncher node of the state context. The third test's
            // static FormLauncher.Launch call relies on this construction having run.
            new FormLauncher(Integrator, ((IHierarchicalParameterStg)new ParamStg(pUnkStateContext)).Clone("FormLauncher"));
            result = 0;
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Nothing is saved; success is always reported.
            result = 0;
        }
    }

    /// <summary>A form that keeps the services FormLauncher initializes it with.</summary>
    public class ServicesRecordingForm : IForm
    {
        /// <summary>
        /// Static because the form is created inside FormLauncher.Launch, so the test clears it
        /// before launching and reads it afterwards.
        /// </summary>
        public static IServiceProvider Services;

        public void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects)
        {
            // Storage and otherObjects are ignored; only the provider matters to the test.
            Services = serviceProvider;
        }

        public uint Activate(int lModeless)
        {
            return 0;
        }
    }

    /// <summary>
    /// The operator program's start (SosComponentLauncher on the shipped SonarOperator.xml, then the state load of
    /// Program.Main) with what Mono can run: MainFrame (WPF) is replaced by MainFrameStandIn under its configured
    /// name, the skin manager uses its non-WPF skins, and the proxy host (the server's discovery) is left out.
    /// </summary>
    public class OperatorWindowTests
    {
        private sealed class Screen : ISkinUser
        {
            /// <summary>
            /// Counts OnSkinChanged calls; the palette test expects exactly one per change.
            /// </summary>
            public int Changes;

            public void InitializeSkin(ISkinManager skinManager) { }

            public void OnSkinChanged(object sender, EventArgs e)
            {
                Changes++;
            }
        }

        /// <summary>
        /// prepare, when given, changes the configuration and fills the data root (its argument) before the start.
        /// </summary>
        internal static void WithOperatorStart(Action<SosComponentLauncher, IServiceProvider> check, Action<XmlDocument, string> prepare = null)
        {
            var configuration = new XmlDocument();
            // The shipped file lives in SonarOperator_Settings beside the bin folder. The edited
            // copy is written to the temporary root instead, leaving the shipped file untouched.
            configuration.Load(Path.Combine(ApplicationProperties.ApplicationBinPath, "..", "SonarOperator_Settings", "SonarOperator.xml"));
            XmlElement windowManager = (XmlElement)configuration.SelectSingleNode("/ApplicationConfiguration/Components/WindowManager");
            // Confirms the shipped entry before replacing it, so the swap applies only to the
            // expected MainFrame type.
            Assert.Equal("WindowManager.dll;Lornevia.ScreenManagement.WindowManager.MainFrame", windowManager.GetAttribute("Type"));
            windowManager.SetAttribute("Type", "Lornevia.Tests.dll;Lornevia.Tests.MainFrameStandIn");
            // Removed entirely rather than changed, so the proxy host is not launched at all.
            XmlNode proxies = configuration.SelectSingleNode("/ApplicationConfiguration/Components/SonarServerProxiesHost");
            proxies.ParentNode.RemoveChild(proxies);
            ((XmlElement)configuration.SelectSingleNode("/ApplicationConfiguration/SkinManager")).SetAttribute("SkinVersion", "2006");

            // Saved because the root path is process-wide static state and must be restored in
            // finally.
            string previousRoot = ApplicationProperties.ApplicationRootPath;
            // A new name per run under CommonApplicationData keeps runs from sharing operator
            // data.
            string dataFolder = "lornevia-operator-" + Guid.NewGuid().ToString("N");
            using (var root = new TempFolder())
            {
                SosComponentLauncher launcher = null;
                try
                {
                    // prepare runs before the configuration is saved, so its XML edits end up in
                    // the copy the launcher reads. Its folder argument is
                    // <CommonApplicationData>/<dataFolder>/SonarOperator.
                    prepare?.Invoke(configuration, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), dataFolder, "SonarOperator"));
                    Directory.CreateDirectory(root.File("SonarOperator_Settings"));
                    configuration.Save(Path.Combine(root.File("SonarOperator_Settings"), "SonarOperator.xml"));
                    // Set after the save, so the launcher finds the edited file at
                    // root/SonarOperator_Settings/SonarOperator.xml.
                    ApplicationProperties.ApplicationRootPath = root.Path;
                    var arguments = new ApplicationArguments
                    {
                        ApplicationName = "SonarOperator",
                        ConfigurationFile = "SonarOperator.xml",
                        DynamicConfigurationFile = "SonarOperatorDynamic.xml",
                        CommonAppDataFolder = dataFolder
                    };
                    launcher = new SosComponentLauncher(arguments, new CommandLineInterpreter(new[] { "-t:1" }));
                    // The state load is the step in which the test expects
                    // MainFrameStandIn.LoadState_r to create the FormLauncher.
                    launcher.LoadState(XmlStructuredStorage.CreateEmpty());
                    check(launcher, (IServiceProvider)launcher.ComponentManager);
                }
                finally
                {
                    // Null-conditional because the launcher constructor may have thrown before
                    // assignment.
                    launcher?.ComponentManager.ShutdownComponents();
                    MsgLog.Initialize(null);
                    ApplicationProperties.ApplicationRootPath = previousRoot;
                    // Deletes the whole per-run folder, including anything prepare or the
                    // components wrote there.
                    string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), dataFolder);
                    if (Directory.Exists(data))
                    {
                        Directory.Delete(data, true);
                    }
                }
            }
        }

        [Fact]
        public void TheMenuParameterOfTheWindowReachesTheComponentNamedAsTheMenuAddressesIt()
        {
            // Takes the parameter name from the menu definition in MenuES80.dll, so the test uses
            // the same address the menu does.
            XmlNode item = MenuInit.Load(ApplicationProperties.ApplicationBinPath, "MenuES80.dll").SelectSingleNode("//Parameter[@name='WindowManager/MenuPinned']");
            Assert.NotNull(item);
            WithOperatorStart((launcher, services) =>
            {
                var window = (MainFrameStandIn)services.GetService(typeof(MainFrameStandIn));
                int result = 0;
                ((IParameterServerDN)services.GetService(typeof(IParameterServerDN))).SetParameterNC_r("Local/" + item.Attributes["name"].Value, 0, ref result);
                Assert.Equal(0, result);
                Assert.False(window.MenuPinned.Value);
            });
        }

        [Fact]
        public void APaletteChangeReachesTheSkinManagerWithThePalettesBackground()
        {
            WithOperatorStart((launcher, services) =>
            {
                var skinManager = (ISkinManager)services.GetService(typeof(ISkinManager));
                var screen = new Screen();
                skinManager.Advice(screen);
                // Before the change the background is black.
                Assert.Equal(Color.Black.ToArgb(), skinManager.BackgroundColor.ToArgb());

                int result = 0;
                ((IParameterServerDN)services.GetService(typeof(IParameterServerDN))).SetParameterNC_r("Local/GlobalDisplayCtrl/PaletteManager/SelectedPalette", "Day White", ref result);

                Assert.Equal(0, result);
                Assert.Equal(1, screen.Changes);
                Assert.Equal(Color.White.ToArgb(), skinManager.BackgroundColor.ToArgb());
            });
        }

        [Fact]
        public void TheStartsStateLoadGivesTheFormLauncherTheComponentsServices()
        {
            WithOperatorStart((launcher, services) =>
            {
                // Cleared so a value left by an earlier run cannot satisfy the NotNull check.
                ServicesRecordingForm.Services = null;
                FormLauncher.Launch("Lornevia.Tests.dll", "Lornevia.Tests.ServicesRecordingForm");
                Assert.NotNull(ServicesRecordingForm.Services);
                // The form's provider must hand out the very same parameter-server instance as the
                // launched components, not an equivalent one.
                Assert.Same(services.GetService(typeof(IParameterServerDN)), ServicesRecordingForm.Services.GetService(typeof(IParameterServerDN)));
            });
        }
    }
}

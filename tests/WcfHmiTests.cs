/*
 * Drives two WcfHmi offset and remote-control page view models against a ComponentManager launched
 * in-process from an XML configuration. That configuration holds a parameter server, status
 * logger, options manager and one test parameter provider. The two provider classes publish small
 * parameter trees: the OwnShip/SHH transducer values, and the remoting settings with a
 * BrowseInfoProvider child. The pages find these through the manager when AcquireServices is
 * called. Each test runs inside WithLaunchedCore, edits or reads the page, then checks the
 * provider's parameter objects directly to see what reached the server. The manager is shut down
 * in a finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets;
using Lornevia.RemotingServices.RemoteClientMMI.RemoteForms;
using Lornevia.SonarCoreStandIns;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Publishes the SHH transducer installation as the own-ship component does: OwnShip/SHH with
    /// TransducerOffsetX..Z and TransducerAlphaX..Z.
    /// </summary>
    public class OwnShipOffsetsTestProvider : ParameterProviderComponent
    {
        /// <summary>
        /// The SHH child is the only entry GetChildren returns, so the offsets sit one level below
        /// the component's configured name, at OwnShip/SHH/TransducerOffsetX and its siblings, as
        /// the test addresses them.
        /// </summary>
        public readonly ParameterProviderComponent Shh = new ParameterProviderComponent();
        /// <summary>
        /// The parameters are public so a test can Set them behind the page's back and read Value
        /// and SubscriberCount directly.
        /// </summary>
        public readonly DoubleParameter OffsetX = new DoubleParameter();
        public readonly DoubleParameter OffsetY = new DoubleParameter();
        public readonly DoubleParameter OffsetZ = new DoubleParameter();
        public readonly DoubleParameter AlphaX = new DoubleParameter();
        public readonly DoubleParameter AlphaY = new DoubleParameter();
        public readonly DoubleParameter AlphaZ = new DoubleParameter();

        /// <summary>
        /// Supply runs once for the type, before the first instance and so before the Initialize
        /// calls in the constructor.
        /// </summary>
        static OwnShipOffsetsTestProvider()
        {
            ParameterAttributeKeys.Supply();
        }

        public OwnShipOffsetsTestProvider()
        {
            ((IComponentInfo)Shh).Name = "SHH";
            // Right after AcquireServices the page must show X, Y and Z as 1.5, -0.5 and 6.0. The
            // test rewrites X's Minimum and Maximum on the server to -20 and 20 before the page
            // connects.
            Shh.Add(OffsetX.Initialize("TransducerOffsetX", "Offset x", 1.5, -100.0, 100.0, 0.0));
            Shh.Add(OffsetY.Initialize("TransducerOffsetY", "Offset y", -0.5, -100.0, 100.0, 0.0));
            Shh.Add(OffsetZ.Initialize("TransducerOffsetZ", "Offset z", 6.0, -100.0, 100.0, 0.0));
            // The rotations start at 0, 1 and 3, which the page shows as AroundX, AroundY and
            // AroundZ. The test later changes AlphaZ to 12 and the page edits AlphaY to -2.
            Shh.Add(AlphaX.Initialize("TransducerAlphaX", "Rotation x", 0.0, -360.0, 360.0, 0.0));
            Shh.Add(AlphaY.Initialize("TransducerAlphaY", "Rotation y", 1.0, -360.0, 360.0, 0.0));
            Shh.Add(AlphaZ.Initialize("TransducerAlphaZ", "Rotation z", 3.0, -360.0, 360.0, 0.0));
        }

        /// <summary>
        /// OwnShip adds no parameters of its own, so all six are reached through this single child.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            return new object[] { Shh };
        }
    }

    /// <summary>
    /// Publishes the remote command dispatcher's parameters the remote-control pages show: the
    /// server's addresses and base port, its reinitialize flag and the application information.
    /// </summary>
    public class RemotingTestProvider : ParameterProviderComponent
    {
        /// <summary>
        /// These four parameters are added straight to this component, while the application
        /// information sits in the BrowseInfoProvider child one level down.
        /// </summary>
        public readonly StringParameter AvailableIPAddresses = new StringParameter();
        public readonly IntParameter Reinitialize = new IntParameter();
        public readonly IntParameter BasePort = new IntParameter();
        public readonly StringParameter LocalIP = new StringParameter();
        public readonly ParameterProviderComponent BrowseInfoProvider = new ParameterProviderComponent();
        public readonly IntParameter ApplicationID = new IntParameter();
        public readonly StringParameter ApplicationName = new StringParameter();
        public readonly StringParameter ApplicationDescription = new StringParameter();

        static RemotingTestProvider()
        {
            ParameterAttributeKeys.Supply();
        }

        public RemotingTestProvider()
        {
            Add(AvailableIPAddresses.Initialize("AvailableIPAddresses", "Local addresses", "10.0.0.5,127.0.0.1"));
            // The flag starts at 0. Accepting a changed port on the As server page leaves it at 1,
            // as the test asserts.
            Add(Reinitialize.Initialize("ReinitializeCommunication", "Restart the link", 0, 0, 1, 0));
            // The base port starts at 55035, inside 1024..65535. The page shows it as
            // ServerLocalPort, and the test edits it to 56000.
            Add(BasePort.Initialize("RemotingBasePort", "Base port", 55035, 1024, 65535, 55035));
            Add(LocalIP.Initialize("RemotingLocalIP", "Local address", "127.0.0.1"));
            ((IComponentInfo)BrowseInfoProvider).Name = "BrowseInfoProvider";
            // The Application information page reads ID 3, name "Sounder" and description "Bridge"
            // from this child.
            BrowseInfoProvider.Add(ApplicationID.Initialize("ApplicationID", "Application id", 3, 0, 100, 0));
            BrowseInfoProvider.Add(ApplicationName.Initialize("ApplicationName", "Application name", "Sounder"));
            BrowseInfoProvider.Add(ApplicationDescription.Initialize("ApplicationDescription", "Application description", "Bridge"));
        }

        /// <summary>
        /// Only BrowseInfoProvider is listed as a child; the remoting parameters are this
        /// component's own.
        /// </summary>
        protected override IEnumerable GetChildren()
        {
            return new object[] { BrowseInfoProvider };
        }
    }

    /// <summary>
    /// The WcfHmi pages (015) and the remote-control pages (042) whose view models load without
    /// WPF, over the stand-in parameter server: the offset pages and the "As server" and
    /// "Application information" pages. (The ping dialogs hold WpfStringParameters, which need
    /// the WPF application object: they are followed through the code.)
    /// </summary>
    public class WcfHmiTests
    {
        /// <summary>Records what a page adds to the options dialog.</summary>
        private sealed class OptionsDialog : IOptionsDialogManager
        {
            /// <summary>
            /// Holds the controlName attribute of each node a page adds, in call order. The
            /// application information test expects it to stay empty.
            /// </summary>
            public readonly List<string> Added = new List<string>();

            public void AddItemToGroup(string groupName, XmlNode userControl, AddPosition addPosition)
            {
                // The node must carry a controlName attribute, or the indexer yields null and
                // reading Value throws.
                Added.Add(userControl.Attributes["controlName"].Value);
            }

            public void RemoveItemFromGroup(string groupName, string itemName) { }
            /// <summary>
            /// Matches on item name alone and ignores the group, so a page asking about an item
            /// sees its own earlier AddItemToGroup calls.
            /// </summary>
            public bool HasGroupItem(string groupName, string itemName) { return Added.Contains(itemName); }
            public void SelectMenuItem(string groupName, string itemName) { }
            public IFormControlViewModel GetGroupItemViewModel(string groupName, string itemName) { return null; }
        }

        /// <summary>
        /// Builds one configuration from three core components plus the caller's entries. It
        /// launches that configuration, runs the test against the live manager, then always shuts
        /// it down. MsgLog.Initialize(null) is called before launch and again after shutdown, so
        /// each test starts and ends from the same logging setup.
        /// </summary>
        private static void WithLaunchedCore(string components, Action<ComponentManager> test)
        {
            // StartOrder, not element order, numbers the core as logger 0, parameter server 1,
            // options manager 2. The test providers use 10. The OptionsManager node after
            // Components supplies its product attributes.
            string config =
                "<ApplicationConfiguration><Components>" +
                "<ParameterServer Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.ParameterServer\" StartOrder=\"1\"/>" +
                "<StatusMessageLogger Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.StatusMessageLogger\" StartOrder=\"0\"/>" +
                "<OptionsManager Type=\"SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OptionsManager\" StartOrder=\"2\"/>" +
                components +
                "</Components>" +
                "<OptionsManager ProductName=\"Sounder\" ProductGroupId=\"Group1\" MarketSegment=\"Fishery\"/>" +
                "</ApplicationConfiguration>";
            MsgLog.Initialize(null);
            var manager = new ComponentManager();
            manager.InstallationRootCatalog = System.IO.Path.GetTempPath();
            // Global storage is an empty root, so every component entry and setting comes from the
            // configuration storage below.
            manager.GlobalParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString("<ApplicationConfiguration/>");
            manager.ConfigurationParameterStorage = (IHierarchicalParameterStg)XmlStructuredStorage.CreateFromString(config);
            try
            {
                // A false result fails the test before the body runs, and the finally block still
                // shuts the manager down.
                Assert.True(manager.LaunchComponents(ApplicationProperties.ApplicationBinPath));
                test(manager);
            }
            finally
            {
                // Shutdown runs whether the assert or the test body throws, so no provider or
                // subscription outlives its test.
                manager.ShutdownComponents();
                MsgLog.Initialize(null);
            }
        }

        /// <summary>
        /// The remote command dispatcher's name comes from the native text table, a host: the core
        /// stand-in gives it an opaque key, under which the test provider is launched.
        /// </summary>
        private static string RemotingComponents()
        {
            // Called before EKText.RemoteCommandDispatcherString is read, because that value
            // becomes the provider's element name.
            ParameterAttributeKeys.Supply();
            // The provider entry is named by that key, so the pages find the remoting parameters
            // under the dispatcher's name. Its Type points into this test assembly.
            return "<" + EKText.RemoteCommandDispatcherString + " Type=\"Lornevia.Tests.dll;Lornevia.Tests.RemotingTestProvider\" StartOrder=\"10\"/>";
        }

        [Fact]
        public void TransducerOffsetPageReadsItsParametersFollowsChangesAndWritesEditsOnAccept()
        {
            WithLaunchedCore("<OwnShip Type=\"Lornevia.Tests.dll;Lornevia.Tests.OwnShipOffsetsTestProvider\" StartOrder=\"10\"/>", manager =>
            {
                // The provider is fetched by its concrete type so its parameters can be set and
                // read. The parameter server is fetched as IParameterServer and cast to
                // IParameterServerDN to reach SetAttributeNC_r.
                var ownShip = (OwnShipOffsetsTestProvider)manager.GetService(typeof(OwnShipOffsetsTestProvider));
                var server = (IParameterServerDN)manager.GetService(typeof(IParameterServer));
                int result;
                // The limits are changed before the page connects. The later asserts of -20 and 20
                // therefore show that the page reads X's range from the server when it acquires
                // services. The result code is not checked.
                server.SetAttributeNC_r("OwnShip/SHH/TransducerOffsetX", "Minimum", -20.0, out result);
                server.SetAttributeNC_r("OwnShip/SHH/TransducerOffsetX", "Maximum", 20.0, out result);

                // The page is built with null and wired up only through AcquireServices, with the
                // manager and an empty argument array.
                var page = new SHHOffsetsViewModel(null);
                page.AcquireServices(manager, new object[0]);

                // The order is OffsetX, OffsetY, OffsetZ, then AlphaX, AlphaY, AlphaZ: 1.5, -0.5,
                // 6.0, 0.0, 1.0, 3.0.
                Assert.Equal(new[] { 1.5, -0.5, 6.0, 0.0, 1.0, 3.0 }, new[] { page.X, page.Y, page.Z, page.AroundX, page.AroundY, page.AroundZ });
                Assert.Equal(-20.0, page.Offset.X.Minimum);
                Assert.Equal(20.0, page.Offset.X.Maximum);
                Assert.False(page.HasChanges);

                // A change made on the provider shows on the page at once without any page call,
                // so the page must be subscribed. Unrelated values such as X keep 1.5.
                ownShip.AlphaZ.Set(12.0);
                Assert.Equal(12.0, page.AroundZ);
                Assert.Equal(1.5, page.X);

                // Page edits are held locally: HasChanges turns true but OffsetX stays 1.5 until
                // AcceptChanges.
                page.X = 4.5;
                page.AroundY = -2.0;
                Assert.True(page.HasChanges);
                Assert.Equal(1.5, ownShip.OffsetX.Value);
                Assert.True(page.AcceptChanges());
                // Accepting writes X 4.5 and AlphaY -2.0 from the edits. AlphaZ keeps the 12 set
                // earlier from outside, and the rest are unchanged.
                Assert.Equal(new[] { 4.5, -0.5, 6.0, 0.0, -2.0, 12.0 },
                    new[] { ownShip.OffsetX.Value, ownShip.OffsetY.Value, ownShip.OffsetZ.Value, ownShip.AlphaX.Value, ownShip.AlphaY.Value, ownShip.AlphaZ.Value });
                Assert.False(page.HasChanges);

                // Releasing services must drop the page's subscriptions, leaving zero subscribers
                // on both a edited and an externally changed parameter.
                page.ReleaseServices();
                Assert.Equal(0, ownShip.OffsetX.SubscriberCount);
                Assert.Equal(0, ownShip.AlphaZ.SubscriberCount);
            });
        }

        [Fact]
        public void AsServerPageShowsTheServerSettingsAndSendsAnEditedPortWithTheReinitializeFlag()
        {
            WithLaunchedCore(RemotingComponents(), manager =>
            {
                var remoting = (RemotingTestProvider)manager.GetService(typeof(RemotingTestProvider));
                var page = new AsServerFormControlViewModel(null);
                // The handler is attached before AcquireServices, so notifications raised while
                // acquiring are counted: ServerLocalIP exactly once.
                var notified = new List<string>();
                page.PropertyChanged += (sender, args) => notified.Add(args.PropertyName);
                page.AcquireServices(manager, new object[0]);

                Assert.Equal(new[] { "10.0.0.5", "127.0.0.1" }, page.LocalIPAlternatives);
                Assert.Equal("127.0.0.1", page.ServerLocalIP);
                Assert.Equal(55035, page.ServerLocalPort);
                Assert.Equal(1, notified.Count(name => name == "ServerLocalIP"));
                Assert.False(page.HasChanges);

                // The edit is held until AcceptChanges. Accepting then writes port 56000, raises
                // Reinitialize to 1 and leaves LocalIP as it was.
                page.ServerLocalPort = 56000;
                Assert.True(page.HasChanges);
                Assert.Equal(55035, remoting.BasePort.Value);
                Assert.True(page.AcceptChanges());
                Assert.Equal(56000, remoting.BasePort.Value);
                Assert.Equal(1, remoting.Reinitialize.Value);
                Assert.Equal("127.0.0.1", remoting.LocalIP.Value);
                Assert.False(page.HasChanges);
            });
        }

        [Fact]
        public void ApplicationInformationPageShowsTheServerAndOffersAsClientOnlyWithTheOption()
        {
            WithLaunchedCore(RemotingComponents(), manager =>
            {
                var dialog = new OptionsDialog();
                // The dialog manager is set before AcquireServices, so any item the page offers is
                // recorded in the test's dialog.
                var page = new ApplicationInformationFormControlViewModel(null) { OptionsDialogManager = dialog };
                page.AcquireServices(manager, new object[0]);

                // These values come from the BrowseInfoProvider child, not from the top-level
                // remoting parameters.
                Assert.Equal(3, page.ApplicationID);
                Assert.Equal("Sounder", page.ApplicationName);
                Assert.Equal("Bridge", page.ApplicationDescription);

                // The options manager stand-in has every option off and turns none on without a
                // licence: the "As client" page is never offered.
                var options = (IOptionsManager)manager.GetService(typeof(IOptionsManager));
                // The option check runs both before and after the enable request, and neither run
                // may add an item.
                page.VerifyOptionState();
                options.EnableOption("RemotingAsClient", true);
                page.VerifyOptionState();
                Assert.Empty(dialog.Added);
                // Released before WithLaunchedCore shuts the manager down.
                page.ReleaseServices();
            });
        }
    }
}

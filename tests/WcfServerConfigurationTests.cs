/*
 * Runs end-to-end checks in which a client's proxies reach a server's own-ship and bottom profile
 * components over WCF. Each test goes through WithClientAndServer, which picks a free base address
 * and a new discovery scope, launches the client at them first, and then the server with the named
 * components and its WCF services host at the same address and scope. The test body then gets the
 * client, the server and the telegram sender that OwnShipTelegramTests.WithServer supplies, and
 * the client is shut down once that call returns or throws.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.ComponentManagement.ComponentManager;
using Lornevia.TopsideApiInterfaces.OwnShip;
using SonarTopsideProxies.Ownship;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The server configuration's own ship, bottom alarm module and WCF services
    /// (OwnShipTelegramTests.WithServer) and a client with the proxy host (WcfCoreSystem), launched
    /// first, in a discovery scope of their own: the client's proxies reach the server's components.
    /// </summary>
    public class WcfServerConfigurationTests
    {
        private static void WithClientAndServer(Action<ComponentManager, ComponentManager, Action<string>> test)
        {
            string baseAddress = WcfCoreSystem.FreeBaseAddress();
            // The GUID makes the scope unique to this run, so the client finds only the server
            // launched here.
            string scope = "WcfServerConfigurationTests-" + Guid.NewGuid().ToString("N");
            ComponentManager client = WcfCoreSystem.LaunchClient(baseAddress, scope);
            try
            {
                // The test body runs inside the server's lifetime, with the client captured from
                // the enclosing scope.
                OwnShipTelegramTests.WithServer(new[] { "_1524", "WcfServiceManager" }, (server, send) => test(client, server, send),
                    OwnShipTelegramTests.WcfAt(baseAddress, scope));
            }
            finally
            {
                // The client is shut down in finally, so a failed assertion or server launch does
                // not leave its proxy host running into later tests.
                client.ShutdownComponents();
            }
        }

        [Fact]
        public void OffsetsSetThroughTheProxyAreTheOwnShipsAndItsTransducersSavedInItsConfigurationAndReachASubscribedClient()
        {
            WithClientAndServer((client, server, send) =>
            {
                var proxy = WcfCoreSystem.Proxy<IPhysicalConfiguration>(client);
                var ownShip = (IPhysicalConfiguration)server.GetService(typeof(IPhysicalConfiguration));
                // Matching ship lengths show that the proxy reads the server's own ship rather
                // than a default of its own.
                Assert.Equal(ownShip.GetShipData().Dimension.Length, proxy.GetShipData().Dimension.Length);

                var changed = new ManualResetEvent(false);
                Offset notified = null;
                // The handler is attached and the subscription made before any set call, so the
                // notification of the first change cannot be missed; the subscription is reached
                // through the concrete proxy class.
                proxy.NotifyOffsetDataChanged += (type, offset) => { notified = offset; changed.Set(); };
                ((PhysicalConfigurationServiceProxy)proxy).SubscribeToPhysicalConfiguration(PhysicalConfigurationType.All);
                proxy.SetOffsetData(OffsetEquipmentType.GPS, new Offset { X = 1.5, Y = -2, Z = 3 });
                proxy.SetRotationData(RotateableEquipmentType.MRU, new OffsetAndRotation
                {
                    Offset = new Offset { X = 4, Y = 0, Z = -1 },
                    Rotation = new Rotation { AroundX = 0.5, AroundY = 0, AroundZ = 0 }
                });
                // The trailing name picks which transducer receives this offset and rotation.
                proxy.SetRotationData(RotateableEquipmentType.Transducer, new OffsetAndRotation
                {
                    Offset = new Offset { X = 2, Y = 3, Z = 4 },
                    Rotation = new Rotation { AroundX = 1, AroundY = 2, AroundZ = 3 }
                }, "Transducer1");

                // These values are read from the server's component directly, so they confirm that
                // each proxy call reached the server.
                Assert.Equal(-2, ownShip.GetOffsetData(OffsetEquipmentType.GPS).Y);
                Assert.Equal(0.5, ownShip.GetRotationData(RotateableEquipmentType.MRU).Rotation.AroundX);
                var saved = new XmlDocument();
                // Reading the saved configuration XML checks that the values were persisted, not
                // only held in memory.
                saved.LoadXml(((XmlStructuredStorage)server.ConfigurationParameterStorage).Save());
                XmlNode viaPoints = saved.SelectSingleNode("/ApplicationConfiguration/OwnShipManager/Vessel/ViaPoints");
                Assert.Equal(-2, double.Parse(viaPoints.SelectSingleNode("GPS/@GPSOffsetY").Value, CultureInfo.InvariantCulture));
                Assert.Equal(0.5, double.Parse(viaPoints.SelectSingleNode("MRU/@MRUAlphaX").Value, CultureInfo.InvariantCulture));
                // A transducer's values are saved under the keys its LoadConfiguration reads.
                XmlNode transducer = saved.SelectSingleNode("/ApplicationConfiguration/OwnShipManager/Transducers/Transducer");
                Assert.Equal(4, double.Parse(transducer.SelectSingleNode("@TransducerOffsetZ").Value, CultureInfo.InvariantCulture));
                Assert.Equal(3, double.Parse(transducer.SelectSingleNode("@TransducerAlphaZ").Value, CultureInfo.InvariantCulture));
                // Notifications arrive asynchronously, so the test waits up to ten seconds for
                // one.
                Assert.True(changed.WaitOne(10000));
                Assert.Equal(1.5, notified.X);
            });
        }

        /// <summary>
        /// Records the first profile point's depth and signals the test; the list of available
        /// profiles is ignored.
        /// </summary>
        private sealed class ProfileSubscriber : IProfileSubscriber
        {
            public readonly ManualResetEvent Received = new ManualResetEvent(false);
            public double Depth;

            public void NotifyNewBottomProfile(int cookie, ref BottomProfileData profileData)
            {
                Depth = profileData.ProfilePoints[0].RelDistanceZ;
                Received.Set();
            }

            public void NotifyAvailableProfiles(string[] profilearray)
            {
            }
        }

        [Fact]
        public void AClientSubscribedToTheSounderProfileGetsTheDepthOfADepthTelegram()
        {
            WithClientAndServer((client, server, send) =>
            {
                var profiles = WcfCoreSystem.Proxy<IBottomProfileManager>(client);
                Assert.Equal(new[] { "Sounder" }, profiles.GetAvailableProfiles());
                var subscriber = new ProfileSubscriber();
                // A positive cookie means the server accepted the subscription.
                Assert.True(profiles.SubscribeBottomProfile("Sounder", subscriber) > 0);

                // DBS gives depth below surface as 98.4 feet, 30.0 metres and 16.4 fathoms, and
                // the subscriber should see the metre value, 30.0.
                send("SDDBS,098.4,f,30.0,M,16.4,F");
                Assert.True(subscriber.Received.WaitOne(10000));
                Assert.Equal(30.0, subscriber.Depth);
            });
        }
    }
}

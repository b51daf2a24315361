using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.TopsideApiContracts.OwnShip;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The server program started as the README says (mono SonarServer.exe in bin/, its shipped configuration) in a
    /// process of its own, whose thread pool is the one the program sets up.
    /// </summary>
    public class WcfServerProgramTests
    {
        [Fact]
        public void ANavigationSubscriberFromTheStartGetsEachPositionFixWithinThePushPeriod()
        {
            var start = new ProcessStartInfo("mono", "SonarServer.exe")
            {
                WorkingDirectory = ApplicationProperties.ApplicationBinPath,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(Path.GetTempPath(), "lornevia-eventlog");
            var started = new ManualResetEvent(false);
            using (Process server = Process.Start(start))
            using (var gps = new UdpClient())
            {
                server.OutputDataReceived += (sender, e) =>
                {
                    if (e.Data != null && e.Data.StartsWith("SonarServer started")) started.Set();
                };
                server.BeginOutputReadLine();
                ChannelFactory<INavigationAndMotionService> factory = null;
                try
                {
                    Assert.True(started.WaitOne(30000));
                    var sinceStarted = Stopwatch.StartNew();
                    var callback = new OwnShipTelegramTests.NavigationCallback();
                    // The configuration's base address and GPS port ("Lan Port 1").
                    factory = new DuplexChannelFactory<INavigationAndMotionService>(new InstanceContext(callback), new NetTcpBinding(SecurityMode.None),
                        OwnShipTelegramTests.NavigationServiceAddress("127.0.0.1:8733"));
                    factory.CreateChannel().SubscribeToNavigationData(0);
                    // In the server's first seconds, not once its thread pool has grown past the services' listeners.
                    Assert.InRange(sinceStarted.ElapsedMilliseconds, 0, 5000);

                    foreach (int minutes in new[] { 10, 20, 30 })
                    {
                        byte[] fix = Encoding.ASCII.GetBytes(OwnShipTelegramTests.Sentence("GPGGA,120000.00,60" + minutes + ".000,N,00515.000,W,1,08,0.9,10.0,M,45.0,M,,"));
                        var sent = Stopwatch.StartNew();
                        gps.Send(fix, fix.Length, new IPEndPoint(IPAddress.Loopback, 20001));
                        OwnShipTelegramTests.Until(() => Math.Abs(callback.Latitude - (60 + minutes / 60.0)) < 1e-6);
                        // The push period, a second, and the delivery.
                        Assert.InRange(sent.ElapsedMilliseconds, 0, 1500);
                    }
                }
                finally
                {
                    factory?.Abort();
                    server.StandardInput.Close();
                    if (!server.WaitForExit(30000))
                    {
                        server.Kill();
                    }
                }
                Assert.Equal(0, server.ExitCode);
            }
        }
    }
}

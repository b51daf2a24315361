using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Xunit;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.Tests
{
    /// <summary>
    /// The bottom alarm as the server runs it: the server's configuration with the core's bottom alarm
    /// module stand-in fed by the sounder's depth telegrams, sent over UDP to the sensors' LAN port.
    /// </summary>
    public class BottomAlarmServerTests
    {
        private sealed class LogClient : IStatusMessageEventSink2
        {
            public readonly List<string> Open = new List<string>();

            public void NotifyNewMessage(IStatusMessage pIStatusMessage)
            {
                lock (Open) Open.Add(pIStatusMessage.MessageText);
            }

            public void NotifyMessageAcknowledged(IStatusMessage pIStatusMessage)
            {
                lock (Open) Open.Remove(pIStatusMessage.MessageText);
            }

            public void NotifyMessageDeleted(IStatusMessage pIStatusMessage)
            {
            }
        }

        [Fact]
        public void ADepthBelowTheLimitRaisesTheBottomAlarmAndSoundOffAcknowledgesIt()
        {
            OwnShipTelegramTests.WithServer(new[] { "_1524", "BottomAlarmClient" }, (manager, send) =>
            {
                var log = new LogClient();
                ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).AddEventClient(log, (uint)MessageType.OperationalAlarm, null);

                send("SDDBS,098.4,f,30.0,M,16.4,F");
                send("SDDBS,049.2,f,15.0,M,8.2,F");
                OwnShipTelegramTests.Until(() => log.Open.Count > 0);
                Assert.Equal(new[] { "Bottom Alarm:  Range: 0m, Depth: 15m, Source: Sounder, PingNo: 2" }, log.Open);

                // The operator turns the alarm sound off: the alarm message is acknowledged.
                int result = 0;
                ((IParameterServerDN)manager.GetService(typeof(IParameterServerDN))).SetParameterNC_r(
                    "BottomAlarmClient/" + ParameterText.BottomProfiling.EnableMessageSoundString, 0, ref result);
                Assert.Equal(0, result);
                Assert.Empty(log.Open);
            });
        }
    }
}

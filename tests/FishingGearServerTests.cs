using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.EquipmentManagement;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// The fishing-gear manager (027) as the server runs it: its node, sensor library and saved sensor
    /// state from the server's configuration, the trawl-sensor telegrams sent over UDP to the sensors'
    /// LAN port, where the core's sensor data manager stand-in reads and parses them.
    /// </summary>
    public class FishingGearServerTests
    {
        [Fact]
        public void TrawlSensorTelegramsBecomeTheDepthWithItsHistoryAndAnAlarmBelowTheLimit()
        {
            // The component's name is the core stand-in's opaque value for its text.
            Lornevia.SonarCoreStandIns.ParameterAttributeKeys.Supply();
            OwnShipTelegramTests.WithServer(new[] { EKText.FishingGearManagerString }, (manager, send) =>
            {
                foreach (string depth in new[] { "45.5", "12.0" })
                {
                    send("PSIMP,D,120000,010125,D1,M,1,1,1," + depth + ",0.5,22,0,30.0,10.0,2,0,0");
                }

                var gear = (IFishingGearMgr)manager.GetService(typeof(IFishingGearMgr));
                SensorValueBase value = gear.SensorDictionarySorted["01"].sensorValueDictionarySorted["011_D1"];
                OwnShipTelegramTests.Until(() => value.historyValues.Count >= 2);
                Assert.Equal(new[] { 45.5, 12.0 }, (double[])value.historyValues.GetValue());
                Assert.Equal(22, value.quality.Value);
                int alarms = 0;
                ((IStatusMessageLogger)manager.GetService(typeof(IStatusMessageLogger))).GetMessageCountNotAcknowledged((uint)MessageType.OperationalAlarm, null, ref alarms);
                Assert.Equal(1, alarms);
            });
        }
    }
}

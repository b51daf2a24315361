/*
 * Flips a contact state between 0 and 1 on a fixed tick count. The state is kept only in this
 * object, and the quality comes from the shared library data.
 */
namespace Lornevia.EquipmentManagement
{
    /// <summary>
    /// Simulated digital measure (a contact): the state changes between 0 and 1 every 10 ticks, at
    /// full quality and without unit.
    /// </summary>
    public class DigitalSimulatorValue : IValueSimulator
    {
        private const int TicksPerState = 10;

        private readonly IFishingGearMgr iFishingGearMgr;
        private int step;
        private double sensorValue;

        public DigitalSimulatorValue(string sensorKey, IFishingGearMgr iFishingGearMgr, int sensorValueIndex)
        {
            this.iFishingGearMgr = iFishingGearMgr;
        }

        public void Tick()
        {
            // The step counts up from 0, so the first nine ticks leave the value at 0. The 10th
            // tick switches it to 1 and the 20th switches it back to 0.
            step++;
            if (step % TicksPerState == 0)
            {
                sensorValue = sensorValue == 0 ? 1 : 0;
            }
        }

        public double SensorValue
        {
            get { return sensorValue; }
        }

        public double SensorRate
        {
            // The rate is 0 even on the tick where the state flips.
            get { return 0; }
        }

        public int Quality
        {
            get { return iFishingGearMgr.getLibraryDataInterface().quality.maximumValue; }
        }

        public string Unit
        {
            get { return string.Empty; }
        }
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> A sensor whose status can be monitored </summary>
    public interface ISensorStatusHolder
    {
        /// <summary> Subscribe for sensor status changes </summary>
        void StartMonitoringSensor(ISensorStatusSubscriber subscriber);

        /// <summary> Unsubscribe from sensor status changes </summary>
        void StopMonitoringSensor(ISensorStatusSubscriber subscriber);

        /// <summary> Number of messages received from the sensor </summary>
        /// <param name="status"> Sensor status </param>
        int GetMessageCount(out int status);
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Subscriber of sensor status changes </summary>
    public interface ISensorStatusSubscriber
    {
        /// <summary> Called with the sensor's message count and status </summary>
        void NewSensorStatus(int messageCount, int status);
    }
}

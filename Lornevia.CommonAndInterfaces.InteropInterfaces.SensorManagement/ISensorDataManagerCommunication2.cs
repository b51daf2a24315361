namespace Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement
{
    /// <summary>
    /// The core's sensor data manager: the communication port and protocol objects of a sensor.
    /// </summary>
    public interface ISensorDataManagerCommunication2
    {
        void GetCommProperties(string bstrSensor, out object pCommProcess, out object pProtocol);
    }
}

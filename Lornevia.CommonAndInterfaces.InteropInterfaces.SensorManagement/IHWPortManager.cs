namespace Lornevia.CommonAndInterfaces.InteropInterfaces.SensorManagement
{
    /// <summary>
    /// The core's manager of hardware (serial and LAN) ports.
    /// </summary>
    public interface IHWPortManager
    {
        /// <summary>
        /// Gives the port object (a communication process) and its properties for a port name.
        /// </summary>
        void GetHWPortProperties(string port, out object commProcess, out object portProperty);
    }
}

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A sonar transceiver of the core; it also provides its parameters as an IParameterProviderDN
    /// and registers receivers of its data updates.
    /// </summary>
    public interface ISonarTransceiver
    {
        /// <summary>
        /// Registers a receiver of the named interface for data updates; returns its cookie.
        /// </summary>
        int RegisterReceiver_r(string interfaceName, string receiverType, string receiverName, int version, int flags, object receiver, int context);

        void UnRegisterReceiver_r(int cookie);
    }
}

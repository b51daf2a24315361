using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Switches the system and its transceiver units on and off.
    /// </summary>
    public interface IOnOffManager
    {
        /// <summary>
        /// Sets the system ready state.
        /// </summary>
        void SetSystemReadyState(SystemReadyState systemReadyState);

        /// <summary>
        /// The on/off adapter of a transceiver unit.
        /// </summary>
        IOnOffAdapter GetStartUpData(string transceiverUnitName);
    }
}

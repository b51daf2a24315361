namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    /// <summary>
    /// Receives bottom profile telegrams per port and fans them out as new profiles.
    /// </summary>
    public interface IBottomProfileTelegram
    {
        /// <summary>
        /// call this indication of a new port
        /// </summary>
        /// <param name="integrator">the object, who will receive notifications from this subscription</param>
        /// <param name="port">the name of the port to receive data from</param>
        void NewPort(Object integrator, String port);

        /// <summary>
        /// Please release your reference to this server when the integrator don't need us anymore. Otherwise your system may fail on closing
        /// all the com instances.
        /// </summary>
        void ReleaseServices();

        /// <summary>
        /// Is fired when the BP notification has received a event
        /// </summary>
        /// <param name="time">the time stamp for the BP telegram</param>
        /// <param name="profileName">the name of the profile being fired</param>
        /// <param name="sonarState">the current sonar state</param>
        /// <param name="profilePoints">the BP data represented as StructDepth[] </param>
        void NewProfile(UInt64 time,
                        String profileName,
                        Byte sonarState,
                        StructDepth[] profilePoints);
    }
}

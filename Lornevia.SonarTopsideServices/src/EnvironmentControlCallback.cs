/*
 * Converts a changed sound velocity profile into the service contract's structure and passes it to
 * the client callback that the environment control service supplies.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiInterfaces.OwnShip;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    internal class EnvironmentControlCallback
    {
        /// <summary>
        /// Callback channel given at construction; this class sends every notification through it.
        /// </summary>
        private readonly TopsideApiContracts.OwnShip.IEnvironmentControlServiceCallback _callback;

        internal EnvironmentControlCallback(TopsideApiContracts.OwnShip.IEnvironmentControlServiceCallback cb)
        {
            _callback = cb;
        }
        private static void LogMessage(string message)
        {
        }
        internal void SoundVelocityProfileChanged(IProfileData soundVelocityProfile)
        {

            // The conversion and the client call both run inside the RunMethod delegate, so they
            // share the same wrapper.
            ServiceBase.RunMethod(() =>
            {
                _callback.SoundVelocityProfileChanged(new SoundVelocityProfileConverter(soundVelocityProfile).svpStruct());
            }, "SoundVelocityProfileChanged failed: ");
        }
    }
}

/*
 * Relays sound velocity profile notifications from the environment service to the proxy that owns
 * this callback, which turns them into its public event.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.TopsideApiContracts.OwnShip;
using Lornevia.WcfUtilities.Client;
using Lornevia.WcfUtilities.Contracts;

namespace SonarTopsideProxies.Ownship
{
    class EnvironmentControlServiceCallback : ServiceCallbackBase, IEnvironmentControlServiceCallback
    {
        private readonly EnvironmentControlServiceProxy _environmentControl;

        /// <summary>
        /// The proxy passes itself in when it connects, so each notification reaches the instance
        /// that created the callback.
        /// </summary>
        public EnvironmentControlServiceCallback(EnvironmentControlServiceProxy environmentControl)
        {
            _environmentControl = environmentControl;
        }

        public void SoundVelocityProfileChanged(SoundVelocityProfile soundVelocityProfile)
        {
            _environmentControl.FireSoundVelocityProfileChanged(soundVelocityProfile);
        }
    }
}

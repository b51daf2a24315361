namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System;

    using CommonAndInterfaces.ManagedInterfaces;

    /// <summary>
    /// The sound velocity profile received from a sensor telegram.
    /// </summary>
    public interface ISoundVelocityProfile
    {
        /// <summary>
        /// Raised with each profile received.
        /// </summary>
        event EventHandler<SoundVelocityProfileEventArgs> SoundVelocityProfileDataEvent;

        /// <summary>
        /// The latest profile as [depth0, sv0, depth1, sv1, ...].
        /// </summary>
        double[] SoundVelocityProfileValue { get; set; }
    }
}

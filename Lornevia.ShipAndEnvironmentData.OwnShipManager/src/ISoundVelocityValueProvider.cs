namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Passes the provider along so one handler can tell several providers apart.
    /// </summary>
    public delegate void SoundVelocityValueChanged(
        ISoundVelocityValueProvider provider,
        double soundVelocity,
        ulong timeStamp);

    /// <summary>
    /// Interface for receiving sound velocity notifications and retreiving the sound velocity values
    /// </summary>
    public interface ISoundVelocityValueProvider
    {
        /// <summary>
        /// Name of the sound velocity provider.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The current sound velocity value.
        /// </summary>
        double CurrentSoundVelocity { get; }

        /// <summary>
        /// Timestamp of the current sound velocity value.
        /// </summary>
        ulong TimeStamp { get; }

        /// <summary>
        /// Event that fires when the sound velocity value changes.
        /// </summary>
        event SoundVelocityValueChanged SoundVelocityChanged;
    }
}

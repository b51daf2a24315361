namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Event arguments carrying a timestamped sound velocity profile.
    /// </summary>
    public interface ISoundVelocityProfileEventArgs
    {
        ulong Time { get; }

        double[] Profile { get; }
    }
}

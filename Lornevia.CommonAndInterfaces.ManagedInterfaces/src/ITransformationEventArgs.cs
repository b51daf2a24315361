namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Event arguments carrying a timestamped installation offset and rotation.
    /// </summary>
    public interface ITransformationEventArgs
    {
        ulong Time { get; }
        double XOffset { get; }
        double YOffset { get; }
        double ZOffset { get; }
        double XRotation { get; }
        double YRotation { get; }
        double ZRotation { get; }
    }
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Event arguments carrying one timestamped value.
    /// </summary>
    public interface IValueEventArgs
    {
        ulong Time { get; }

        double Value { get; }
    }
}

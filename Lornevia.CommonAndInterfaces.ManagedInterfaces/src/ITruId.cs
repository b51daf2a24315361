namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Identifies a transceiver unit by major and minor id; SubId is null when there is no sub-level.
    /// </summary>
    public interface ITruId
    {
        int MajorId { get; }
        int MinorId { get; }
        int? SubId { get; }
    }
}

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Usage figures of a parameter object: value updates, subscribers and the time of the value.
    /// </summary>
    public interface IParameterStatistics
    {
        int ValueUpdateCount { get; }
        int SubscriberCount { get; }
        ulong TimeStamp { get; set; }
    }
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A value and its time stamp.
    /// </summary>
    public interface IValueWithTimeStamp<T>
    {
        T Value { get; }

        ulong TimeStamp { get; }
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> The alarm operations of the position objects: track alarm and object alarm </summary>
    public interface IAlarmOperations
    {
        IAlarmOperation TrackAlarmOperation { get; }
        IAlarmOperation ObjectAlarmOperation { get; }
    }
}

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The application's start state and start time as the component manager knows them.
    /// </summary>
    public interface IComponentManagerInfo2
    {
        bool ApplicationStartState { get; }
        double ApplicationStartTime { get; }
    }
}

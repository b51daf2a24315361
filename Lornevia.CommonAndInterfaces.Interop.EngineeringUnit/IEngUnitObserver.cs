namespace Lornevia.CommonAndInterfaces.Interop.EngineeringUnit
{
    /// <summary>
    /// Told by an engineering unit of the core when another unit is selected.
    /// </summary>
    public interface IEngUnitObserver
    {
        void NotifyUnitChanged();
    }
}

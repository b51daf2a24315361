namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.ManagedInterfaces;

    /// <summary>
    /// A telegram usage map that is also run as a component (configured, subscribed, released).
    /// </summary>
    public interface ITelegramUsageMapComponent : ITelegramUsageMap2, IComponentRunControl
    {
    }
}

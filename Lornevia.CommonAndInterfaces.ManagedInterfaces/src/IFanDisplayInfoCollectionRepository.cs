/*
 * Returns the fan display info collection for a view type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanDisplayInfoCollectionRepository
    {
        IFanDisplayInfoCollection GetCollection(ViewType type);
    }
}

/*
 * Returns the bottom profile service that belongs to a given workspace view type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    public interface IBottomProfileServiceCollection
    {
        IBottomProfileService Get(ViewType workspaceViewType);
    }
}

/*
 * Callback that passes the new link quality state.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void LinkQualityChangedHandler(LinkQuality linkQuality);
}

/*
 * Callback that receives the array of changed item infos.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void ItemChangedHandler(IItemInfo[] items);
}

/*
 * Callback that takes a menu item value and returns an object.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate object MenuItemUpdatedDelegate(object value);
}

/*
 * Placement options for a form, with fixed numeric values 0 to 3.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum FormPosition
    {
        CenterScreen = 0,
        FirstCenterScreen = 1,
        OnlyStorage = 2,
        Manual = 3,
    }
}

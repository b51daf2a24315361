/*
 * Chooses between ShowPod, ShowRaytrace and ShowBoth.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum PoDVisibility
    {
        ShowPod,
        ShowRaytrace,
        ShowBoth
    }
}

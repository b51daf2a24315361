/*
 * Callback that passes a status text string.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void NtrStatus(string status);
}

/*
 * Callback that passes the new current ping number.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void NewCurrentPing(long pingNumber);
}

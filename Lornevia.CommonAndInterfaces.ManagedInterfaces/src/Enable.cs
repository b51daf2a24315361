/*
 * A yes/no switch whose values are fixed at 0 and 1, so it maps directly onto an integer flag.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum Enable
    {
        No = 0,
        Yes = 1,
    }
}

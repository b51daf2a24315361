/*
 * Four filter strengths from off to strong, numbered 0 through 3 in increasing order.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum FilterSelections
    {
        Off_Generic = 0,
        Weak_Generic = 1,
        Medium_Generic = 2,
        Strong_Generic = 3,
    }
}

/*
 * Selects averaging or peak picking, with the numeric values fixed at 0 and 1.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum DecimationType
    {
        Average = 0,
        PeakPick = 1,
    }
}

/*
 * COM-visible interface based on IUnknown that builds WBT multirate filters. One method builds a
 * CW filter at a single frequency and the other an FM filter from a start to an end frequency.
 * Both take a pulse duration, a shaping value and integer WBT type and filter type codes.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("41732766-5588-4801-9D65-8765FF308A6F")]
    public interface IWBTFilterGenerator3
    {
        WBTMultirateFilter GenerateWBTMultirateFilterCW(
            double thePulseDuration,
            double theFrequency,
            double theShaping,
            int theWBTType,
            int theFilterType
            );

        WBTMultirateFilter GenerateWBTMultirateFilterFM(
            double thePulseDuration,
            double theFrequencyStart,
            double theFrequencyEnd,
            double theShaping,
            int theWBTType,
            int theFilterType
            );
    }
}

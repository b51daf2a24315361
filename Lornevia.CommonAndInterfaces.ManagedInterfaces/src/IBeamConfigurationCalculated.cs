/*
 * A read-only COM view of values computed for a beam configuration: absorption, gain, equivalent
 * beam angle and transmit power. Only getters are offered.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("6CD888E3-0589-4652-80D2-B48785847371")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBeamConfigurationCalculated
    {
        double Absorption { get; }

        double Gain { get; }

        double EquivalentBeamAngle { get; }

        double TxPower { get; }
    }
}

/*
 * Supplies calculated receive-beam values over COM in one call. A whole RxBeamCalculatedConfig is
 * passed at once rather than property by property, so all values arrive together.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("06A01273-127A-4DA1-AD45-9521600CEDFA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBeamConfigurationCalculatedSetter
    {
        /// <summary>
        /// Sets the calculated parameters.
        /// </summary>
        /// <param name="calculatedParams">The calculated params.</param>
        void SetCalculatedParameters(RxBeamCalculatedConfig calculatedParams);
    }
}

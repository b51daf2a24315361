/*
 * COM-visible provider of linear SVF responses over a start and stop range with bin overlap, in
 * short or full form, and of noise spectra.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [Guid("BDA7D4F8-A182-4DF8-8204-48C4628C8864"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IFrequencyResponseProvider
    {
        ResponseShortResult GetShortLinearSvf(double theStartRange, double theStopRange, double binOverlap);

        /// <summary>
        /// Unlike the SVF methods, the second argument is named theRange, not a stop range.
        /// </summary>
        NoiseSpectrumResult GetNoiseSpectrum(double theStartRange, double theRange);

        ResponseFullResult GetFullLinearSvf(double theStartRange, double theStopRange, double binOverlap);
    };
}

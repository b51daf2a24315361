/*
 * A COM-visible way to acquire and release a beamformer service proxy for a host URL on behalf of
 * a client callback. Acquire and release both take the same URL and callback pair.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBeamFormerServiceApplicationManagerU
    {
        IBeamFormerServiceProxy AcquireBeamFormerServiceProxy(string hostUrl, IServiceClientCallback clientCallback);
        bool ReleaseBeamFormerServiceProxy(string hostUrl, IServiceClientCallback clientCallback);
    }
}

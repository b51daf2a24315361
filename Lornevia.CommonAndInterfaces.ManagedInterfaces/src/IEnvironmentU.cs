/*
 * COM-visible access point returning the environment publisher that uses plain value types.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnvironmentU
    {
        IEnvironmentPublisherU EnvironmentPublisher { get; }
    }
}

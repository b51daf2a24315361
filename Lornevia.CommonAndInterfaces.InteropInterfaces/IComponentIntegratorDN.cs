using System;

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The integrator's calls that report failure in result (an HRESULT) instead of throwing.
    /// </summary>
    public interface IComponentIntegratorDN
    {
        void QueryGlobalService_r(ref Guid riid, out object ppIUnkService, out int result);
        void QueryComponentService_r(string pbstrComponentName, ref Guid riid, out object ppIUnkService, out int result);
        void EnumComponents_r(out IEnumUnknown ppIEnumUnk, out int result);
        void GetGlobalConfiguration_r(out object ppIUnk, out int result);
    }
}

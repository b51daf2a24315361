using System;

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The integrator with the application's global configuration storage.
    /// </summary>
    public interface IComponentIntegrator2
    {
        void QueryGlobalService(ref Guid riid, out object ppIUnkService);
        void QueryComponentService(string pbstrComponentName, ref Guid riid, out object ppIUnkService);
        void EnumComponents(out IEnumUnknown ppIEnumUnk);
        void GetGlobalConfiguration(out object ppIUnk);
    }
}

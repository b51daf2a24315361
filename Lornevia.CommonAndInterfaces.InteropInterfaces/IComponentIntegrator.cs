using System;

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The run context a component gets in AcquireServices: finds services among the launched
    /// components, globally or in a named component. A service that is not found throws.
    /// </summary>
    public interface IComponentIntegrator
    {
        void QueryGlobalService(ref Guid riid, out object ppIUnkService);
        void QueryComponentService(string pbstrComponentName, ref Guid riid, out object ppIUnkService);
        void EnumComponents(out IEnumUnknown ppIEnumUnk);
    }
}

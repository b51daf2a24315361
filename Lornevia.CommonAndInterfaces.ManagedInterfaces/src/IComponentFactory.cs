/*
 * A COM factory that creates a component from a type name string and returns it as a raw IUnknown.
 * The caller then queries it for the interface it needs.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("E40D3B9D-16C2-43A7-A471-11F07E3E60E1")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IComponentFactory
    {
        [return: MarshalAs(UnmanagedType.IUnknown)]
        Object CreateComponent(String theComponentType);
    }
}

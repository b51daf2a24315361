/*
 * A COM-visible description of a component with settable name, id and description, read-only
 * children and lookup of a child by name. Children are an untyped IEnumerable, so callers cast
 * each item themselves.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("B88AEB10-F463-449b-9C1E-93AC2C8E7E56")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IComponentInfo
    {
        string Name
        {
            get;
            set;
        }
        int Id
        {
            get;
            set;
        }
        string Description
        {
            get;
            set;
        }
        System.Collections.IEnumerable Children
        {
            get;
        }
        Object GetChildByName(String child);
    }
}

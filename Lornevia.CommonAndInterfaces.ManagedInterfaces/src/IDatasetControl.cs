/*
 * Write side of a dataset: sets type info, owning pool, identity and version, and offers Reset.
 * Each property is write-only.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("15ADD622-96AA-4045-BF23-1CAD10E9F53E")]
    public interface IDatasetControl
    {
        string TypeInfo { set; }
        IDatasetPool DatasetPool { set; }
        void Reset();

        Guid Identity { set; }
        string VersionInfo { set; }
    }
}

/*
 * COM-visible dataset with name, id, type info, identity and version. A user acquires and releases
 * it by passing itself to AcquireDataset and ReleaseDataset.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("E215BF2D-1534-4F5C-A515-AE2EA27803F2")]
    public interface IDataset
    {
        string Name { get; }
        int Id { get; }
        string TypeInfo { get; }
        Guid Identity { get; }
        string VersionInfo { get; }
        void AcquireDataset(IDatasetUser user);
        void ReleaseDataset(IDatasetUser user);
    }
}

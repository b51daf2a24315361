/*
 * COM-visible group of datasets, known by name, id and identity, that users acquire and release.
 * It adds and removes datasets and finds one by name or by type. Datasets returns the whole set as
 * an out IUnknown object, which the caller must cast.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("DF8EA23F-8028-46B9-BAE8-9D6FC7BC4E9B")]
    public interface IDatasetGroup
    {
        string Name { get; }
        int Id { get; }
        Guid Identity { get; }

        void AcquireGroup(IDatasetUser user);
        void ReleaseGroup(IDatasetUser user);

        //
        // Methods for group management
        //
        void AddDataset(IDataset dataset);
        void RemoveDataset(IDataset dataset);
        IDataset GetDatasetByName(string datasetName);
        IDataset GetDatasetByType(string datasetType);
        void Datasets(
            [MarshalAs(UnmanagedType.IUnknown)] out object ds);
    }
}

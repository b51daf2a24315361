/*
 * Gives a dataset user a dataset group or a dataset, found by type with a given name and id or
 * from a serialisation string. The control interface sets a logger passed as plain object.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("359F486D-C080-4129-9643-7AAD1997D84F")]
    public interface IDatasetFactory
    {
        IDatasetGroup GetDatasetGroup(IDatasetUser user);
        IDataset GetDataset(string type, string givenName, int givenId, IDatasetUser user);
        IDataset GetDatasetFromSerialisationInfo(string serialisationInfo, IDatasetUser user);
    }

    public interface IDatasetFactoryControl
    {
        void SetMessageLogger(Object logger);
    }
}

/*
 * Extends the parameter storage so its sub storages can be enumerated, either all of them or those
 * with a given name, as the same interface type.
 */
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IHierarchicalParameterStg2 : IHierarchicalParameterStg, IHierarchicalParameterStgForCom
    {
        IEnumerable<IHierarchicalParameterStg2> SubStorages { get; }
        IEnumerable<IHierarchicalParameterStg2> GetSubStoragesByName(string theName);
    }
}

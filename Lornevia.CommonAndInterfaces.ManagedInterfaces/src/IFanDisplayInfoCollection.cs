/*
 * Fan display info collection whose CollectionUpdated event is raised by calling
 * InvokeCollectionUpdated.
 */
using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanDisplayInfoCollection : ICollection<IFanDisplayInfo>
    {
        event EventHandler<EventArgs> CollectionUpdated;

        void InvokeCollectionUpdated();
    }
}

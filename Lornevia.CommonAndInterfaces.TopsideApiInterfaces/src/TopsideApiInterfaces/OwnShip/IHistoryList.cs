/*
 * Read-only history of T items, with events for one added element, for a removal of old elements
 * reported as a uint, and for clearing.
 */
using System;
using System.Collections.ObjectModel;

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    public interface IHistoryList<T>
    {
        ReadOnlyCollection<T> HistoryElements { get; }

        event Action<T> ElementAdded;
        event Action<uint> OldElementsRemoved;
        event Action HistoryListCleared;
    }
}

namespace Lornevia.TopsideApiInterfaces.OwnShip
{
    public interface IHistoryListManager<T> : IHistoryList<T>
    {
        /// <summary>
        /// Returns null when no point was added.
        /// </summary>
        uint? AddHistoryPoint(T newHistoryPoint);

        /// <summary>
        /// Check Most Recent Point Time
        /// </summary>
        /// <param name="time">time to Check</param>
        /// <returns>returns true if the most recent entry in history is recorded at time <paramref name="time"/></returns>
        bool MostRecentPointTimeEqualTo(ulong time);
        /// <summary>
        /// Returns null when nothing was removed; OldElementsRemoved then reports the count.
        /// </summary>
        uint? RemoveOldPoints(ulong currentTime);
    }
}

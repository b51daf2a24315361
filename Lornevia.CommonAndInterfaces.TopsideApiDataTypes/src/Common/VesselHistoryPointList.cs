using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common
{
    /// <summary>
    /// Position history of a vessel or position object, oldest point first. A point is kept only
    /// when it comes at least one time step after the most recent point, and points older than the
    /// maximum duration before the newest point are removed. Times are FILETIME values (100 ns
    /// ticks).
    /// </summary>
    public class VesselHistoryPointList : IHistoryListManager<HistoryPoint>
    {
        private const ulong TicksPerSecond = 10000000;

        private readonly List<HistoryPoint> _points = new List<HistoryPoint>();
        private readonly ulong _timeStep;
        private readonly ulong _maxDuration;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="timeStepInSeconds">Minimum time between two points</param>
        /// <param name="maxDurationInMinutes">Time span the history covers</param>
        public VesselHistoryPointList(uint timeStepInSeconds, uint maxDurationInMinutes)
        {
            _timeStep = timeStepInSeconds * TicksPerSecond;
            _maxDuration = maxDurationInMinutes * 60 * TicksPerSecond;
        }

        /// <summary>
        /// Constructor that fills the history with the given points, under the same rules as
        /// AddHistoryPoint.
        /// </summary>
        public VesselHistoryPointList(uint timeStepInSeconds, uint maxDurationInMinutes, IEnumerable<HistoryPoint> historyPoints)
            : this(timeStepInSeconds, maxDurationInMinutes)
        {
            if (historyPoints != null)
            {
                foreach (var historyPoint in historyPoints)
                {
                    AddHistoryPoint(historyPoint);
                }
            }
        }

        public event Action<HistoryPoint> ElementAdded;
        public event Action<uint> OldElementsRemoved;
        public event Action HistoryListCleared;

        /// <summary>
        /// A copy of the points, oldest first.
        /// </summary>
        public ReadOnlyCollection<HistoryPoint> HistoryElements
        {
            get { return new ReadOnlyCollection<HistoryPoint>(_points.ToArray()); }
        }

        /// <summary>
        /// True if a point at <paramref name="time"/> would be added: the history is empty or the
        /// time is at least one time step after the most recent point.
        /// </summary>
        public bool CheckTime(ulong time)
        {
            if (_points.Count == 0)
                return true;
            return time >= _points[_points.Count - 1].Time + _timeStep;
        }

        /// <summary>
        /// True if <paramref name="time"/> lies before the most recent point, i.e. time has gone
        /// back.
        /// </summary>
        public bool CheckTimeWrap(ulong time)
        {
            return _points.Count > 0 && time < _points[_points.Count - 1].Time;
        }

        /// <summary>
        /// Adds the point if CheckTime accepts its time, then removes the points that have become
        /// too old. Returns the number of points removed, or null when the point was not added.
        /// </summary>
        public uint? AddHistoryPoint(HistoryPoint newHistoryPoint)
        {
            if (!CheckTime(newHistoryPoint.Time))
                return null;

            _points.Add(newHistoryPoint);
            if (ElementAdded != null)
                ElementAdded(newHistoryPoint);

            return RemoveOldPoints(newHistoryPoint.Time) ?? 0;
        }

        /// <summary>
        /// True if the most recent point is recorded at <paramref name="time"/>.
        /// </summary>
        public bool MostRecentPointTimeEqualTo(ulong time)
        {
            return _points.Count > 0 && _points[_points.Count - 1].Time == time;
        }

        /// <summary>
        /// Removes the points older than the maximum duration before <paramref name="currentTime"/>.
        /// Returns their number, or null when none was removed.
        /// </summary>
        public uint? RemoveOldPoints(ulong currentTime)
        {
            if (currentTime <= _maxDuration)
                return null;

            ulong oldestTimeKept = currentTime - _maxDuration;
            int count = 0;
            while (count < _points.Count && _points[count].Time < oldestTimeKept)
                count++;
            if (count == 0)
                return null;

            _points.RemoveRange(0, count);
            if (OldElementsRemoved != null)
                OldElementsRemoved((uint)count);
            return (uint)count;
        }

        /// <summary>
        /// Removes all points.
        /// </summary>
        public void Clear()
        {
            _points.Clear();
            if (HistoryListCleared != null)
                HistoryListCleared();
        }

        /// <summary>
        /// A new list with the points, oldest first.
        /// </summary>
        public List<HistoryPoint> ToList()
        {
            return new List<HistoryPoint>(_points);
        }
    }
}

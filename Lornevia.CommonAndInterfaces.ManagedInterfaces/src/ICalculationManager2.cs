/*
 * Raises an event for new log intervals and exposes the integer interval axis.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    public interface ICalculationManager2
    {
        event EventHandler<LogIntervalEventArgs> NewLogInterval;
        int IntervalAxis { get; }
    }
}

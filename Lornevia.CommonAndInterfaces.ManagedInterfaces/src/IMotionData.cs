/*
 * Publishes motion data updates as events and reports which motion data source is in use.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMotionData
    {
        event EventHandler<MotionDataEventArgs> MotionDataEvent;
        string ActualMotionDataSourceUsed { get; }
    }
}

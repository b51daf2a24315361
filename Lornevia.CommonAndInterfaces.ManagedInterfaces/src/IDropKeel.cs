/*
 * Drop keel value with minimum and maximum, an update event, and lookup of the value at a ulong
 * time.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDropKeel
    {
        event EventHandler<DepthEventArgs> DropKeelUpdateEvent;

        double DropKeelValue { get; set; }

        double DropKeelMinimum { get; }

        double DropKeelMaximum { get; }

        double GetDropKeelValueByTime(ulong time);
    }
}

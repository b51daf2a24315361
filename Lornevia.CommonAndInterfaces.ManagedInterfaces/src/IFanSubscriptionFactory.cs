/*
 * Creates fan subscription controllers from a transceiver, ping name and ping type. It also
 * exposes ping start and finish events and takes worksheet changes by name.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanSubscriptionFactory
    {
        IFanSubscriptionController CreateController(string transceiver, string pingName, string pingType);
        event EventHandler<PingStartEventArgs> PingStartEvent;
        event EventHandler PingFinished;
        void WorksheetChanged(string worksheetName);
    }
}

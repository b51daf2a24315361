/*
 * Offers query-filtered subscription to ping data of type T, plus events for changes to the
 * selected ping and to the ping list.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPingInfoDatasetWrapper<out T>
    {
        IDisposable Subscribe(IObserver<T> observer, string query);
        event EventHandler<SelectedPingArgs> SelectedPingChanged;
        event EventHandler<StringEventArgs> PingListChanged;
    }

}

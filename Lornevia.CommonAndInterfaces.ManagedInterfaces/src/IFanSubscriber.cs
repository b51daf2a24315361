/*
 * Exposes one event through which subscribers receive fan parcels.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IFanSubscriber
    {
        event EventHandler<FanParcelEventArgs> FanParcel;
    }
}

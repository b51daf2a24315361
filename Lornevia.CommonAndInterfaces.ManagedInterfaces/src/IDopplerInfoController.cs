using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Doppler parcels arrive through the event only after Subscribe succeeds.
    /// </summary>
    public interface IDopplerInfoController
    {
        event EventHandler<DopplerParcelEventArgs> DopplerParcel;

        // Returns false if attaching the event failed
        bool Subscribe();
    }
}

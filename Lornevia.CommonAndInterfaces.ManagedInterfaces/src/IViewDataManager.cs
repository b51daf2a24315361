/*
 * Describes the data source behind one view: its name, ping type, fan, camera and transformation,
 * and its visibility with a change event. It also raises events for ping start, matched-filter fan
 * parcels and steering changes.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewDataManager
    {
        bool CloseOnHide { get; }
        bool IsVisible { get; set; }
        event Action<bool> IsVisibleChanged;
        IViewTransformation ViewTransformation { get; }
        ICamera Camera { get; }
        IPingInfoDataset PingInfoDataset { get; }
        string ViewName { get; }
        string PingType { get; }
        CameraType CameraType { get; }
        CameraControlSource CameraControlSource { get; }
        ViewType ViewType { get; }
        string FanId { get; }
        IVector3 PingSteering { get; }

        IFanDisplayInfoCollection FanDisplayInfoCollection { get; }

        event Action<object, PingStartEventArgs> NotifyPingStarted;

        //new FanId parcels
        event Action<object, FanParcelEventArgs> NotifyMatchedFilterFanParcel;

        event Action<object, IVector3> NotifyPingSteeringChanged;

        /// <summary>
        /// This is a settable callback, not an event, so assigning it replaces any handler set
        /// before.
        /// </summary>
        Action<double> UpdateViewRange { set; get; }
    }
}

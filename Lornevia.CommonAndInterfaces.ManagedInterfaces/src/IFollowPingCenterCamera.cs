/*
 * A camera that can be oriented to a ping's tilt and bearing.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface IFollowPingCenterCamera : ICamera {
        void SetPingOrientation(double tilt, double bearing);
    }
}

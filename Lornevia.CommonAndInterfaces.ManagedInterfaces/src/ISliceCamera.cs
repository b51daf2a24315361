/*
 * A camera that also takes a ping tilt and bearing.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISliceCamera : ICamera
    {
        void SetPingOrientation(Double tilt, Double bearing);
    }
}

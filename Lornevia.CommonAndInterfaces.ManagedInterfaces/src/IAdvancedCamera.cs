/*
 * Extends the basic camera with read-only view and camera types, and adds settable default target,
 * eye offset and up vectors.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IAdvancedCamera : ICamera
    {
        ViewType ViewType { get; }

        CameraType CameraType { get; }

        IVector3 DefaultTargetVector { get; set; }

        IVector3 EyeOffset { get; set; }

        IVector3 UpVector { get; set; }
    }
}

/*
 * Returns a camera for a named view, its transformation and a camera type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ICameraResolver
    {
        ICamera ResolveCamera(string viewName, IViewTransformation viewTransformation, CameraType cameraType);
    }
}

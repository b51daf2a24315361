/*
 * Looks up a view's transformation by view name and view type, with an overload that also selects
 * the camera type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Provides view transformation resolving.
    /// </summary>
    public interface IViewTransformationResolver
    {
        IViewTransformation GetViewTransformation(string viewName, ViewType viewType);
        
        IViewTransformation GetViewTransformation(string viewName, ViewType viewType, CameraType cameraType);
    }
}

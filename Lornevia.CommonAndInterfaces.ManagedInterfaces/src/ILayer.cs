/*
 * A layer that exposes its view model and its parent view name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ILayer
    {
        ILayerViewModel ViewModel { get; }
        string ParentViewName { get; set; }

    }
}

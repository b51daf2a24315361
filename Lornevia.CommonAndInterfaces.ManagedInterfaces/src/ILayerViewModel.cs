using System.ComponentModel;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// ILayerViewModel describe behavior and properties of LayerView object
    /// </summary>
    public interface ILayerViewModel : IViewModel, INotifyPropertyChanged
    {
        // Property of view. It determines if this Layer View is shown on a 2D, 3D or 3.5D.
        // Primary use of this property is to determine how this layer will handle updated, hide/show views etc.
        // At this moment 2D/3D does not have any effect on algorithm implementation.
        ViewType ViewType { get; set;}
        /// <summary>
        /// Reports whether the layer and its parent view are visible, with a layer id and a data
        /// manager.
        /// </summary>
        string ParentViewName { get; set; }
        IViewDataManager ViewDataManager { get; set; }
        bool IsVisible { get; }
        /// <summary>
        /// Only the parent's visibility can be set; IsVisible itself is read only.
        /// </summary>
        bool IsParentViewVisible { get; set; }
        string LayerId { get; set; }
    }
}

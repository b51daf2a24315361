using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    /// <summary>
    /// Used as a base class for the view controls such as WLD-view, and the PPI, Sector Scan and Horizontal Scan
    /// This is the ViewModule used in the WPF MVC architecture
    /// </summary>
    public interface IViewControlViewModel : IDisplayElement, ISelectableElement, IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// A settable delegate rather than an event, so assigning replaces any previous handler
        /// instead of adding to it.
        /// </summary>
        ActiveViewChangedDelegate ActiveViewChanged { get; set; }

        ViewType ViewType { get; set; }

        string PingType { get; }

        string ViewName { get; set; }

        IVector3 ViewCenterOffset { get; set; }

        /// <summary>
        /// Holds UserControl instances, so it must be changed on the WPF dispatcher thread that
        /// owns them.
        /// </summary>
        ObservableCollection<UserControl> LayerCollection { get; }

        /// <summary>
        /// Layers are found by string id; the result for an unknown id depends on the
        /// implementation.
        /// </summary>
        ILayer GetLayerById(string id);

        IViewTransformation ViewTransformation { get; }

        IViewDataManager ViewDataManager { get; }

        Collection<IActiveViewItemProvider> ActiveViewItemProviders { get; }
    }
}

using System;
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IZoomSelectionController
    {
        /// <summary>
        /// Controls whether or not the zoom selection is in the center of the view.
        /// Set by the master of this control.
        /// </summary>
        bool SlaveMode { get; set;  }
        /// <summary>
        /// Argument is the new SlaveMode value.
        /// </summary>
        event Action<bool> SlaveModeChanged;

        /// <summary>
        /// The center position of the zoom selection
        /// </summary>
        Point ZoomSelectionCenter { get; set; }

        IViewTransformation ViewTransformation { get; }
    }
}

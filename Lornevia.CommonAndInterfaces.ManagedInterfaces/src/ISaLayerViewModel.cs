 /*
  * A layer view model that exposes its view transformation and raises TransformationChanged to
  * signal a new one.
  */
 using System;
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.TopsideApiInterfaces.OwnShip;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISaLayerViewModel : ILayerViewModel, IViewModel, INotifyPropertyChanged
    {
        IViewTransformation ViewTransformation { get; }

        event EventHandler TransformationChanged;
    }
}

/*
 * Layer that reads its view transformation from its view model. The cast throws unless the view
 * model implements ISaLayerViewModel.
 */
using System.Windows.Controls;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class SaLayerBase : LayerBase
    {
        public IViewTransformation ViewTransformations{get{ return ((ISaLayerViewModel)ViewModel).ViewTransformation; }}
    }
}

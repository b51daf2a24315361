/*
 * View model that lets the base class handle a view transformation change first, then re-raises it
 * as TransformationChanged with the original sender and arguments.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class SaLayerViewModelBase : LayerViewModelBase , ISaLayerViewModel        
    {
        public override void ViewTransformationChanged(Object sender, EventArgs e)
        {
            base.ViewTransformationChanged(sender, e);
            var handler = TransformationChanged;
            if (handler != null) handler(sender, e);
        }
        public event EventHandler TransformationChanged;
    }
}

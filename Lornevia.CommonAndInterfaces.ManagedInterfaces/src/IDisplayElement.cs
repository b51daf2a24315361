/*
 * Sized, named display element in a parent container. It holds default and current size, a parent
 * visibility flag and a view selection delegate, and has a handler and an event for size changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IDisplayElement
    {
        Size CurrentSize { get; set; }
        Size DefaultSize { get; }
        string ElementName { get; set; }

        IDisplayElementContainer ParentElement { get; set; }

        bool ParentElementIsVisible { get; set; }
        SelectedViewChangedDelegate SelectedViewChanged { get; set; }
        void OnSizeChanged(object sender, SizeChangedEventArgs e);
        event ElementSizeChangedHandler ElementSizeChanged;
    }
}

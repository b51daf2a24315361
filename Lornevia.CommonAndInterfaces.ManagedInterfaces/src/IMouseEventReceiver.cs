/*
 * Defines handlers with the WPF mouse event signatures, so an implementation can take button down,
 * move, button up and leave events together with their sender.
 */
using System.Windows.Input;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IMouseEventReceiver
    {
        void OnMouseButtonDown(object sender, MouseButtonEventArgs args);
        void OnMouseMove(object sender, MouseEventArgs arg);
        void OnMouseButtonUp(object sender, MouseButtonEventArgs arg);
        void OnMouseLeave(object sender, MouseEventArgs args);
    }
}

/*
 * Contract for a dimmer window that is launched under a parent window, closed on request, and
 * exposes a parameterless OnClosed event.
 */
using System.Windows;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    public interface IDimmerWindow
    {
// ReSharper disable once UnusedParameter.Global
        void Launch(Window parent, string moduleName, string moduleNamespace, bool modeless, object[] objects);

        void Close();

        event OnClosedEventHandler OnClosed;
    }

    public delegate void OnClosedEventHandler();
}

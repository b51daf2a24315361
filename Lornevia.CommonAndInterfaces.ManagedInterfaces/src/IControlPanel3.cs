/*
 * COM-visible interface with one write-only flag that marks a control panel as master console.
 */
using System.Windows;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IControlPanel3
    {
        bool MasterConsole {set; }
    }
}

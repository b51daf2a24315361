/*
 * Lets callers request that the application close, getting a boolean back, and read or set its
 * window state.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Windows.Forms;

    public interface IApplicationState
    {
        bool Close();
        FormWindowState WindowState { get; set; }
    }
}

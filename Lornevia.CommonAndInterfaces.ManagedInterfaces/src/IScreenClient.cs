/*
 * A client that is handed its screen server and told of window state changes.
 */
using System.Windows.Forms;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IScreenClient
    {
        void AddScreenServer(IScreenServer server);

    	void WindowStateChanged(FormWindowState windowState);
    }
}

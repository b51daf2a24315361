/*
 * Gives access to the main window's top bar, menu system, dispatcher, ENC path and items XML, ping
 * timeout and view control registry. IWindowManager2 adds the bottom bar and closing the
 * application.
 */
using System.Windows.Threading;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWindowManager
    {
        ITopBar TopBar { get; }
        IMenuSystem MenuSystem { get; }
        Dispatcher MainWindowDispatcher { get; }
        string EncPath { get; }
        string EncItemsXml { get; }
        int PingTimeoutValue { get; }

        IViewControlRepository ViewControlRepository { get; }
    }

    public interface IWindowManager2 : IWindowManager
    {
        IBottomBarModes BottomBar { get; }

        void CloseApplication();
    }
}

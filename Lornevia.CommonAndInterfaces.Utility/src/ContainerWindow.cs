using Lornevia.CommonAndInterfaces.Interop.DisplayContainer;
using Lornevia.CommonAndInterfaces.Interop.DisplayMode;
using Lornevia.CommonAndInterfaces.Interop.MenuManager;
using System;
using System.Windows.Forms;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Retrieves the Topside container from this class
    /// </summary>
    public class ContainerWindow
    {
        /// <summary>
        /// Responsible for finding the owner window and wrapping it into an IWindow object.
        /// </summary>
        /// <param name="locator">locator from which to locate a modemanager</param>
        /// <returns>The wrapped owner window</returns>
        public static IWin32Window FindOwnerWindow(ServiceLocator locator)
        {
            // Both public overloads resolve IModeManager and delegate. A missing service, or one
            // of the wrong type, yields null. The locator itself must not be null.
            return FindOwnerWindow(locator.LocateService(typeof(IModeManager)) as IModeManager);
        }

        /// <summary>
        /// Responsible for finding the owner window and wrapping it into an IWindow object.
        /// </summary>
        /// <param name="locator">locator from which to locate a modemanager</param>
        /// <returns>The wrapped owner window</returns>
        public static IWin32Window FindOwnerWindow(IServiceProvider locator)
        {
            return FindOwnerWindow(locator.GetService(typeof(IModeManager)) as IModeManager);
        }

        /// <summary>
        /// Responsible for finding the owner window and wrapping it into an IWindow object.
        /// </summary>
        /// <param name="modeManager">the instance of Modemanager</param>
        /// <returns>The wrapped owner window</returns>
        private static IWin32Window FindOwnerWindow(IModeManager modeManager)
        {
            // Returns null at the first missing link in the chain: mode manager, then container,
            // then menu manager. Callers must handle a null owner.
            if (modeManager != null)
            {
                object container;
                modeManager.GetContainer(out container);
                IDisplayContainer primaryContainer = container as IDisplayContainer;
                if (primaryContainer != null)
                {
                    // Communicate with the display container and get the menu object
                    object menuManager;
                    primaryContainer.GetMenu(out menuManager);
                    IMenuManager menu = menuManager as IMenuManager;
                    if (menu != null)
                    {
                        int hWnd;
                        menu.GetHwnd(out hWnd);
                        // The menu's window handle arrives as an int and is widened to IntPtr to
                        // serve as the dialog owner.
                        return new WindowWrapper((IntPtr)hWnd);
                    }
                }
            }
            return null;
        }
    }
}

using System;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace CustomBA.Models
{
    /// <summary>
    /// The engine's side of the installer UI: the hosted bootstrapper application, the window that the
    /// engine's prompts belong to, and the result handed back to the engine on quit.
    /// </summary>
    public class BootstrapperApplicationModel
    {
        private IntPtr _windowHandle = IntPtr.Zero;

        public BootstrapperApplicationModel(BootstrapperApplication bootstrapperApplication)
        {
            BootstrapperApplication = bootstrapperApplication;
        }

        public BootstrapperApplication BootstrapperApplication { get; private set; }

        /// <summary>
        /// The exit code passed to the engine when the run ends.
        /// </summary>
        public int FinalResult { get; set; }

        /// <summary>
        /// Keeps the handle of the view, created here if the view is not shown yet.
        /// </summary>
        public void SetWindowHandle(Window view)
        {
            _windowHandle = new WindowInteropHelper(view).EnsureHandle();
        }

        /// <summary>
        /// Lets the engine carry out the planned action, with the view as the parent of its prompts.
        /// </summary>
        public void ApplyAction()
        {
            BootstrapperApplication.Engine.Apply(_windowHandle);
        }
    }
}

using System;
using System.Windows.Forms;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// A wrapper used to convert window handle to a IWin32Window
    /// </summary>
    public class WindowWrapper : IWin32Window
    {
        /// <summary>
        /// The handle is stored as given, with no check that it names a live window. IntPtr.Zero is
        /// kept as it is.
        /// </summary>
        private IntPtr _hwnd;

        /// <summary>
        /// Constructor for WindowWrapper
        /// </summary>
        /// <param name="handle">The windows handle</param>
        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        /// <summary>
        /// Returns Windows Handle
        /// </summary>
        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}

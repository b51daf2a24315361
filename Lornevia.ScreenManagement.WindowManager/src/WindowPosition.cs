/*
 * Keeps a copy of a window's left, top, width and height that can be reapplied to the window or
 * persisted through ParamStg. LoadState and SaveState touch only the stored copy. So SavePosition
 * must run before SaveState to capture the live window, and LoadPosition must run after LoadState
 * to apply what was read.
 */
using System.Windows;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.ScreenManagement.WindowManager
{
    /// <summary>
    /// This class encapsulates window position state.
    /// </summary>
    public class WindowPosition 
    {
        private readonly Window _window;
        private double _left;
        private double _top;
        /// <summary>
        /// The 300 defaults remain only when the object is constructed with a null window, because
        /// otherwise the constructor copies the window's size.
        /// </summary>
        private double _width = 300;
        private double _height = 300;

        /// <summary>
        /// WindowPosition constructor
        /// </summary>
        /// <param name="window"></param>
        public WindowPosition(Window window)
        {
            _window = window;
            SavePosition();
        }

        /// <summary>
        /// Load persisted window position.
        /// </summary>
        public void LoadPosition()
        {
            if (_window != null)
            {
                _window.Left = _left;
                _window.Top = _top;
                _window.Width = _width;
                _window.Height = _height;
            }
        }

        /// <summary>
        /// Save window position.
        /// </summary>
        public void SavePosition()
        {
            if (_window != null)
            {
                _left = _window.Left;
                _top = _window.Top;
                _width = _window.Width;
                _height = _window.Height;
            }
        }

        public void LoadState(ParamStg storage)
        {
            // Missing keys fall back to WpfScreenMeasure values at factor 0.25 for position and
            // 0.5 for size, cast to int.
            _left = storage.GetLongValue("Left", (int)WpfScreenMeasure.Width(0.25));
            _top = storage.GetLongValue("Top", (int)WpfScreenMeasure.Height(0.25));
            _width = storage.GetLongValue("Width", (int)WpfScreenMeasure.Width(0.5));
            _height = storage.GetLongValue("Height", (int)WpfScreenMeasure.Height(0.5));

        }

        public void SaveState(ParamStg storage)
        {
            // Doubles are truncated to whole numbers when stored, so a Left of 120.7 is saved as
            // 120.
            storage.SetLongValue("Left", (int)_left);
            storage.SetLongValue("Top", (int)_top);
            storage.SetLongValue("Width", (int)_width);
            storage.SetLongValue("Height", (int)_height);
        }
    }
}

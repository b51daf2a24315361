/*
 * Creates two percent parameters and registers them with the given ParameterProvider. Raises
 * PropertyChanged when the background brush is replaced, so bindings to it refresh. Saves and
 * restores the bounds of the application's main window through IPersistStateDN. Both state methods
 * work on Application.Current.MainWindow at the time of the call, and wrap the state context
 * object in a ParamStg under the keys Left, Top, Width and Height.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.CommonAndInterfaces.Utility.Forms_and_Control_utilities
{
    /// <summary>
    /// The main window's own properties: its background (the window binds to it), the product
    /// name, the screen brightness and pane transparency it publishes as parameters of the window
    /// manager, and its saved position and size.
    /// </summary>
    public class WindowProperties : INotifyPropertyChanged, IPersistStateDN
    {
        /// <summary>
        /// Both state methods report this even when they skip their work because the context or the
        /// main window is missing.
        /// </summary>
        private const int ResultOk = 0;

        private readonly DoubleParameter _screenBrightness = new DoubleParameter();
        private readonly DoubleParameter _paneTransparency = new DoubleParameter();
        private Brush _backgroundBrush;

        /// <summary>
        /// Adds ScreenBrightness (percent, 100 = full) and PaneTransparency (percent, 0 = opaque) to the provider.
        /// </summary>
        public WindowProperties(ParameterProvider parameterProvider)
        {
            // Add takes the ParameterBase that Initialize returns, so each parameter is set up and
            // registered in one step.
            parameterProvider.Add(_screenBrightness.Initialize("ScreenBrightness", "Screen brightness in percent", 100.0, 0.0, 100.0, 100.0));
            parameterProvider.Add(_paneTransparency.Initialize("PaneTransparency", "Transparency of the panes in percent", 0.0, 0.0, 100.0, 0.0));
        }

        public string Name
        {
            get { return "WindowProperties"; }
        }

        public Brush BackgroundBrush
        {
            get { return _backgroundBrush; }
            // Setting the same brush again still raises the notification; there is no equality
            // check.
            set { _backgroundBrush = value; Notify("BackgroundBrush"); }
        }

        public bool UseScreenBacklight { get; set; }
        public string ProductName { get; set; }
        public string ProductNumber { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Notify(string propertyName)
        {
            // Copied to a local so that a handler removed on another thread between the check and
            // the call does not leave a null delegate to invoke.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #region IPersistStateDN

        /// <summary>
        /// Restores the main window's position and size; missing keys leave them as they are.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = ResultOk;
            // Application.Current is null when no WPF Application object exists in the process.
            Window window = Application.Current != null ? Application.Current.MainWindow : null;
            if (pUnkStateContext == null || window == null)
                return;
            var storage = new ParamStg(pUnkStateContext);
            window.Left = storage.GetDoubleValue("Left", window.Left);
            window.Top = storage.GetDoubleValue("Top", window.Top);
            window.Width = storage.GetDoubleValue("Width", window.Width);
            window.Height = storage.GetDoubleValue("Height", window.Height);
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = ResultOk;
            Window window = Application.Current != null ? Application.Current.MainWindow : null;
            if (pUnkStateContext == null || window == null)
                return;
            var storage = new ParamStg(pUnkStateContext);
            storage.SetDoubleValue("Left", window.Left);
            storage.SetDoubleValue("Top", window.Top);
            // ActualWidth and ActualHeight are the rendered size, which is a number even when
            // Width or Height is NaN for automatic sizing; on load they come back as fixed Width
            // and Height.
            storage.SetDoubleValue("Width", window.ActualWidth);
            storage.SetDoubleValue("Height", window.ActualHeight);
        }

        #endregion IPersistStateDN
    }
}

using System;
using System.Windows;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfControls.FormBase
{
    /// <summary>
    /// Window base of the dialogs whose logic sits in a FormViewModel: the view model is
    /// initialized, activated and closed through the window, and its bottom line (OK, Apply,
    /// Cancel, Help) is drawn by the FormViewModel template of FormBottomLine.xaml.
    /// </summary>
    public class FormBase2 : Window, IForm, IForm2
    {
        private static readonly Uri BottomLineUri = new Uri("pack://application:,,,/CommonWpfControls;component/src/FormBase/FormBottomLine.xaml", UriKind.Absolute);

        private IFormViewModel _viewModel;
        private bool _closing;

        public FormBase2()
        {
            Resources.MergedDictionaries.Add(new ResourceDictionary { Source = BottomLineUri });
        }

        /// <summary>
        /// The dialog's view model, also the window's DataContext; the window closes when the
        /// view model closes.
        /// </summary>
        public IFormViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                if (_viewModel != null)
                    _viewModel.OnClose -= ViewModel_OnClose;
                _viewModel = value;
                if (_viewModel != null)
                    _viewModel.OnClose += ViewModel_OnClose;
                DataContext = value;
            }
        }

        public string LaunchInfo
        {
            get { return ViewModel != null ? ViewModel.LaunchInfo : null; }
            set { if (ViewModel != null) ViewModel.LaunchInfo = value; }
        }

        /// <summary>
        /// The Help button of the view model's bottom line.
        /// </summary>
        public Visibility HelpButtonVisibility
        {
            get { var viewModel = ViewModel as FormViewModel; return viewModel != null ? viewModel.HelpButtonVisibility : Visibility.Collapsed; }
            set { var viewModel = ViewModel as FormViewModel; if (viewModel != null) viewModel.HelpButtonVisibility = value; }
        }

        public WindowStartupLocation StartupLocation
        {
            get { return WindowStartupLocation; }
            set { WindowStartupLocation = value; }
        }

        public void Initialize(IServiceProvider serviceProvider, IHierarchicalParameterStg storage, object[] otherObjects)
        {
            ViewModel.Initialize(serviceProvider, storage, otherObjects);
        }

        public void LoadMenuConfig(XmlNode menuNode)
        {
            ViewModel.LoadMenuConfig(menuNode);
        }

        /// <summary>
        /// 0 when the dialog was accepted (or shown modeless), 2 otherwise.
        /// </summary>
        public uint Activate(int lModeless)
        {
            bool? result = Show(Application.Current != null ? Application.Current.MainWindow : null, lModeless != 0);
            return result == false ? 2u : 0u;
        }

        bool IForm2ForCOM.Show(bool modeless)
        {
            return Show(Application.Current != null ? Application.Current.MainWindow : null, modeless) != false;
        }

        bool IForm2ForCOM.Show(Window owner, bool modeless)
        {
            return Show(owner, modeless) != false;
        }

        /// <summary>
        /// Activates the view model (restoring position and size) and shows the window: modeless
        /// returns null at once, modal returns the dialog result. False when the view model refuses.
        /// </summary>
        public bool? Show(Window owner, bool modeless = false)
        {
            if (ViewModel != null && !ViewModel.Activate(modeless))
                return false;

            if (owner != null && owner != this && owner.IsLoaded)
                Owner = owner;
            if (ViewModel != null)
            {
                ResizeMode = ViewModel.ResizeMode;
                SizeToContent = ViewModel.SizeToContent;
                if (!double.IsNaN(ViewModel.FormLeft) && !double.IsNaN(ViewModel.FormTop))
                {
                    WindowStartupLocation = WindowStartupLocation.Manual;
                    Left = ViewModel.FormLeft;
                    Top = ViewModel.FormTop;
                }
                if (!double.IsNaN(ViewModel.FormWidth))
                    Width = ViewModel.FormWidth;
                if (!double.IsNaN(ViewModel.FormHeight))
                    Height = ViewModel.FormHeight;
            }

            if (modeless)
            {
                Show();
                return null;
            }
            return ShowDialog();
        }

        /// <summary>
        /// The window's position and size go back to the view model, which saves them when it closes.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.FormLeft = Left;
                ViewModel.FormTop = Top;
                ViewModel.FormWidth = ActualWidth;
                ViewModel.FormHeight = ActualHeight;
                if (!_closing)
                {
                    _closing = true;
                    ViewModel.Close();
                }
            }
            base.OnClosing(e);
        }

        private void ViewModel_OnClose(object sender, EventArgs e)
        {
            if (_closing)
                return;
            _closing = true;
            Close();
        }
    }
}

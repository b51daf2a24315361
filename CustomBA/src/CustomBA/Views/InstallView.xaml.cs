/*
 * Code-behind for the main installer window: binds it to its view model, treats closing as cancel,
 * and lets the user drag the window with the left button and minimize it.
 */
using System.Windows;
using System.Windows.Input;
using CustomBA.ViewModels;

namespace CustomBA.Views
{
    /// <summary>
    /// Interaction logic for InstallView.xaml
    /// </summary>
    public partial class InstallView : Window
    {
        public InstallView(InstallViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Closing by any means runs CancelCommand with the window as its parameter, so
            // shutdown always passes through the view model's cancel path.
            Closed += (sender, e) => viewModel.CancelCommand.Execute(this);
        }

        private void OnWindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void OnMinimize(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
    }
}

/*
 * Keeps at most one monitor window in a static field. Launch builds the window from the wrapper's
 * two beamformer view models and shows it, the window's Closed handler clears the field, and Close
 * closes the window. Launch does nothing until BeamformerViewModelsWrapper is set, or while a
 * window is already open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// Opens and closes the beamformer monitor: the error and debug messages of each shown
    /// beamformer with its start, stop and restart commands. The bottom bar hands over the wrapper
    /// of the beamformers' view models.
    /// </summary>
    public static class TruOnOffLauncher
    {
        /// <summary>
        /// Null whenever no monitor is open; IsRunning reports exactly this.
        /// </summary>
        private static Window _monitor;

        public static IViewModelWrapperBeamformer BeamformerViewModelsWrapper { get; set; }

        public static bool IsRunning
        {
            get { return _monitor != null; }
        }

        public static void Launch()
        {
            if (_monitor != null || BeamformerViewModelsWrapper == null)
            {
                return;
            }
            var beamformers = new StackPanel { Orientation = Orientation.Horizontal };
            // Beamformer 1 comes before beamformer 2. A null view model gets no panel, so with
            // both null the window is empty.
            foreach (var viewModel in new[] { BeamformerViewModelsWrapper.ViewModelBeamformer1, BeamformerViewModelsWrapper.ViewModelBeamformer2 })
            {
                if (viewModel != null)
                {
                    beamformers.Children.Add(MakeBeamformerPanel(viewModel));
                }
            }
            _monitor = new Window { Content = beamformers, SizeToContent = SizeToContent.WidthAndHeight, Title = "TRU monitor" };
            // Clearing the field on Closed also covers a window the user closes, so a later Launch
            // builds a fresh one.
            _monitor.Closed += (sender, args) => _monitor = null;
            _monitor.Show();
        }

        public static void Close()
        {
            if (_monitor != null)
            {
                _monitor.Close();
            }
        }

        /// <summary>
        /// The panel binds by property name against the view model as DataContext. A button's
        /// caption is its command property name without "Command", e.g. "RestartCommand" gives
        /// "Restart".
        /// </summary>
        private static StackPanel MakeBeamformerPanel(TruOnOffStateViewModel viewModel)
        {
            var panel = new StackPanel { DataContext = viewModel, Margin = new Thickness(5) };
            var name = new TextBlock();
            name.SetBinding(TextBlock.TextProperty, new Binding("BeamformerName"));
            panel.Children.Add(name);
            foreach (var list in new[] { "ErrorMessages", "DebugMessages" })
            {
                var messages = new ListBox { Height = 150, Width = 300 };
                messages.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(list));
                panel.Children.Add(messages);
            }
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var command in new[] { "StartCommand", "StopCommand", "RestartCommand" })
            {
                var button = new Button { Content = command.Replace("Command", string.Empty), MinWidth = 75, Margin = new Thickness(0, 5, 5, 0) };
                button.SetBinding(Button.CommandProperty, new Binding(command));
                buttons.Children.Add(button);
            }
            panel.Children.Add(buttons);
            return panel;
        }
    }
}

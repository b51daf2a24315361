/*
 * Code-behind for a message list control that turns list gestures into calls on the
 * MessageViewerViewModel held in its DataContext. A double click or the delete-selection routed
 * command deletes the selected rows, and every selection change pushes the current selection to
 * the view model. Each handler first copies listView1.SelectedItems into a new
 * List<MessageViewModel>, and does nothing when the DataContext is not that view model type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lornevia.FormsAndControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Lornevia.CommonAndInterfaces.Interop.ParameterText;
    using Lornevia.CommonAndInterfaces.ManagedInterfaces;
    using Lornevia.CommonAndInterfaces.Utility;
    using Lornevia.CommonAndInterfaces.Utility.Logging;
    using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
    using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

    /// <summary>
    /// Interaction logic for MessageViewerView.xaml
    /// </summary>
    public partial class MessageViewerView:UserControl
    {
        public MessageViewerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Double-clicking the list deletes whatever rows are selected at that moment, not only the
        /// row under the pointer.
        /// </summary>
        private void listView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DeleteMessages(false);
        }
        private void DeleteSelection(object sender, ExecutedRoutedEventArgs e)
        {
            DeleteMessages(false);
        }

        /// <summary>
        /// With all set, the view model's DeleteAllCommand runs with a null parameter; otherwise
        /// only the selected rows are passed. OfType drops any selected item that is not a
        /// MessageViewModel.
        /// </summary>
        private void DeleteMessages(bool all)
        {
            MessageViewerViewModel messageViewerViewModel = DataContext as MessageViewerViewModel;
            if (messageViewerViewModel != null)
            {
                if (all)
                {
                    messageViewerViewModel.DeleteAllCommand.Execute(null);
                }
                else
                {
                    List<MessageViewModel> deleteMessageList =
                        new List<MessageViewModel>(listView1.SelectedItems.OfType<MessageViewModel>());
                    messageViewerViewModel.DeleteMessages(deleteMessageList);
                }
            }
        }

        /// <summary>
        /// Same shape as DeleteMessages, but for acknowledging: all runs AcknowledgeAllCommand,
        /// otherwise the selected MessageViewModel rows are passed to AckMessages.
        /// </summary>
        private void AcknowledgeMessages(bool all)
        {
            MessageViewerViewModel messageViewerViewModel = DataContext as MessageViewerViewModel;
            if (messageViewerViewModel != null)
            {
                if (all)
                {
                    messageViewerViewModel.AcknowledgeAllCommand.Execute(null);
                }
                else
                {
                    List<MessageViewModel> acknowledgeMessageList =
                        new List<MessageViewModel>(listView1.SelectedItems.OfType<MessageViewModel>());
                    messageViewerViewModel.AckMessages(acknowledgeMessageList);
                }
            }
        }

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Maintains knowledge of items selected in the hosting ListView
            MessageViewerViewModel messageViewerViewModel = DataContext as MessageViewerViewModel;

            if (messageViewerViewModel != null)
            {
                // A new list is passed, so the view model gets a snapshot that does not follow
                // later changes to the ListView's live SelectedItems collection.
                var selectedMessages = new List<MessageViewModel>(listView1.SelectedItems.OfType<MessageViewModel>());
                messageViewerViewModel.SelectionChanged(selectedMessages);
            }
        }
    }
}

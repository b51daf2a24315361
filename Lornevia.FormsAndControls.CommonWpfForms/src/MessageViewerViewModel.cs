using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfForms.StatusMessageViewer.LoggerHandling;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// The messages of one message type, kept in step with the core's status message logger;
    /// deletes and acknowledges go to the logger, which reports them back.
    /// </summary>
    public class MessageViewerViewModel : ViewModelBase
    {
        /// <summary>
        /// Rows are added and removed only from the logger's events, never directly by the commands
        /// below.
        /// </summary>
        private readonly ObservableCollection<MessageViewModel> _messages = new ObservableCollection<MessageViewModel>();
        /// <summary>
        /// Replaced whole by SelectionChanged; the selection commands read this field when they
        /// run, so they act on the latest selection.
        /// </summary>
        private List<MessageViewModel> _selectedMessages = new List<MessageViewModel>();
        private IViewLogger _logger;
        private StatusMessageType _messageType;
        private RelayCommand _deleteSelectionCommand;
        private RelayCommand _deleteAllCommand;
        private RelayCommand _acknowledgeSelectionCommand;
        private RelayCommand _acknowledgeAllCommand;

        public ObservableCollection<MessageViewModel> Messages
        {
            get { return _messages; }
        }

        /// <summary>
        /// Connects to the logger for this message type and lists the messages already logged.
        /// </summary>
        public bool Initialize(IServiceProvider integrator, StatusMessageType messageType)
        {
            // The handlers are attached before Initialize and the download, so anything the logger
            // reports during either step reaches the list.
            _messageType = messageType;
            _logger = new StatusMessageLogger();
            _logger.NewMessages += Logger_NewMessages;
            _logger.MessagesAcknowledged += Logger_MessagesAcknowledged;
            _logger.MessagesDeleted += Logger_MessagesDeleted;
            // On false the handlers stay attached and _logger stays set, so Terminate is still
            // needed to detach them.
            if (!_logger.Initialize(integrator, messageType))
            {
                return false;
            }
            _logger.DownloadExistingMessages();
            return true;
        }

        public void Terminate()
        {
            // Calling this twice, or before Initialize, does nothing.
            if (_logger == null)
            {
                return;
            }
            _logger.NewMessages -= Logger_NewMessages;
            _logger.MessagesAcknowledged -= Logger_MessagesAcknowledged;
            _logger.MessagesDeleted -= Logger_MessagesDeleted;
            _logger.ReleaseResources();
            // With no logger the delete and acknowledge calls do nothing.
            _logger = null;
        }

        public ICommand DeleteSelectionCommand
        {
            get { return _deleteSelectionCommand ?? (_deleteSelectionCommand = new RelayCommand(param => DeleteMessages(_selectedMessages))); }
        }

        public ICommand DeleteAllCommand
        {
            get { return _deleteAllCommand ?? (_deleteAllCommand = new RelayCommand(param => DeleteAll())); }
        }

        public ICommand AcknowledgeSelectionCommand
        {
            get { return _acknowledgeSelectionCommand ?? (_acknowledgeSelectionCommand = new RelayCommand(param => AckMessages(_selectedMessages))); }
        }

        public ICommand AcknowledgeAllCommand
        {
            get { return _acknowledgeAllCommand ?? (_acknowledgeAllCommand = new RelayCommand(param => AcknowledgeAll())); }
        }

        /// <summary>
        /// The messages selected in the view.
        /// </summary>
        public void SelectionChanged(List<MessageViewModel> selectedMessages)
        {
            _selectedMessages = selectedMessages;
        }

        public void DeleteMessages(List<MessageViewModel> messages)
        {
            if (_logger == null)
            {
                return;
            }
            // A copy is iterated, so a change to the passed list while the logger is called does
            // not end the loop with an exception.
            foreach (var message in messages.ToList())
            {
                // The row stays listed until the logger reports the delete back through
                // MessagesDeleted.
                _logger.DeleteMessage(message.LogMessage);
            }
        }

        public void AckMessages(List<MessageViewModel> messages)
        {
            if (_logger == null)
            {
                return;
            }
            foreach (var message in messages.ToList())
            {
                _logger.AcknowledgeMessage(message.LogMessage);
            }
        }

        private void DeleteAll()
        {
            if (_logger != null)
            {
                // The message type goes along as a uint.
                _logger.DeleteAllMessages(_messages.Select(message => message.LogMessage).ToList(), (uint)_messageType);
            }
        }

        private void AcknowledgeAll()
        {
            if (_logger != null)
            {
                _logger.AcknowledgeAllMessages(_messages.Select(message => message.LogMessage).ToList());
            }
        }

        private void Logger_NewMessages(List<IViewLogMessage> messages)
        {
            foreach (var message in messages)
            {
                _messages.Add(new MessageViewModel(message));
            }
        }

        private void Logger_MessagesAcknowledged(List<IViewLogMessage> messages, uint flags)
        {
            foreach (var message in messages)
            {
                // Shown rows are matched by ID; reported messages that are not shown are ignored.
                var shown = _messages.FirstOrDefault(m => m.ID == message.ID);
                if (shown != null)
                {
                    shown.Update(message);
                }
            }
        }

        /// <summary>
        /// Without a message list every message of the viewer is gone (a delete of all).
        /// </summary>
        private void Logger_MessagesDeleted(List<IViewLogMessage> messages, uint flags, string ids)
        {
            // A null list clears every row, while an empty list removes none.
            if (messages == null)
            {
                _messages.Clear();
                return;
            }
            foreach (var message in messages)
            {
                var shown = _messages.FirstOrDefault(m => m.ID == message.ID);
                if (shown != null)
                {
                    _messages.Remove(shown);
                }
            }
        }
    }
}

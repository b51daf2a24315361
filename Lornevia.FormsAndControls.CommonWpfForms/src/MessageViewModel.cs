using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// One status message in a message viewer's list.
    /// </summary>
    public class MessageViewModel : ViewModelBase
    {
        public MessageViewModel(IViewLogMessage logMessage)
        {
            LogMessage = logMessage;
        }

        public IViewLogMessage LogMessage { get; private set; }

        public int ID { get { return LogMessage.ID; } }

        public string Message { get { return LogMessage.MessageText; } }

        public string Source { get { return LogMessage.Source; } }

        public string Date { get { return LogMessage.Date; } }

        public string Time { get { return LogMessage.Time; } }

        public bool Acknowledged { get { return LogMessage.Acked > 0; } }

        /// <summary>
        /// Takes the logger's newer copy of the same message (after an acknowledge).
        /// </summary>
        public void Update(IViewLogMessage logMessage)
        {
            LogMessage = logMessage;
            OnPropertyChanged("Acknowledged");
        }
    }
}

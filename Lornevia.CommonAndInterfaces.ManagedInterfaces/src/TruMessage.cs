/*
 * Holds one Tru message: its index, id, text and TruState, all set by the constructor and fixed
 * afterwards because the setters are private.
 */
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruMessage
    {
        /// <summary>
        /// TruMessages.Add passes a running count here, so for messages made there the index is the
        /// insertion order, starting at 0.
        /// </summary>
        private readonly int _index;

        public TruMessage(int index, string messageId, string messageText, TruState stateOfTru)
        {
            _index = index;
            MessageId = messageId;
            MessageText = messageText;
            StateOfTru = stateOfTru;
        }

        public int Index { get { return _index; } }
        public TruState StateOfTru { get; private set; }
        public string MessageId { get; private set; }
        public string MessageText { get; private set; }

    }
}

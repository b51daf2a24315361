/*
 * Carries a TruMessageType together with a snapshot of the message currently selected in an
 * ITruMessages collection. The constructor copies index, id, text and state from SelectedMessage,
 * so a later change of selection does not alter them. Values reads the collection's messages on
 * each access.
 */
using System;
using System.Collections;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruMessageEventArgs : EventArgs, ITruMessageEventArgs
    {
        private readonly ITruMessages _messages;
        private readonly TruMessageType _messageType;
        private readonly int _messageIndex;
        private readonly string _messageId = "";
        private readonly string _text = "";
        private TruState _stateOfTru;

        public TruMessageEventArgs(ITruMessages messages, TruMessageType messageType)
        {
            _messages = messages;
            _messageType = messageType;

            // With null messages, the copied fields stay 0, empty strings and the default
            // TruState, and Values throws NullReferenceException. A collection whose
            // SelectedMessage is still null makes the constructor throw.
            if (messages != null)
            {
                _messageIndex = messages.SelectedMessage.Index;
                _messageId = messages.SelectedMessage.MessageId;
                _text = messages.SelectedMessage.MessageText;
                _stateOfTru = messages.SelectedMessage.StateOfTru;
            }
        }

        public int MessageIndex { get { return _messageIndex; } }
        public string MessageId { get { return _messageId; } }
        public string Text { get { return _text; } }
        public TruMessageType TruMessageType { get { return _messageType; } }
        public ICollection Values { get { return _messages.Values; } }
        /// <summary>
        /// StateOfTru is the only settable member. Because TruState is copied by value, setting it
        /// does not change the message stored in the collection.
        /// </summary>
        public TruState StateOfTru { get { return _stateOfTru; } set {_stateOfTru = value; } }
    }
}

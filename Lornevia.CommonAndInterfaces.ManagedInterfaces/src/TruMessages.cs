/*
 * Keeps Tru messages keyed by id and tracks one selected message. Add takes text of the form
 * "id-part,id-part,text", builds the key from the first two comma fields and gives each message
 * the next running index. Select uses the same key to pick a stored message, so a message must be
 * added before it can be selected. SelectedMessage stays null until the first successful Select.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    public class TruMessages : ITruMessages
    {
        private readonly Dictionary<string, TruMessage> _messages = new Dictionary<string, TruMessage>(50);
        private int _newIndex;

        public void Add(string message, TruState stateOfTru) // Message = Id + Text
        {
            // Requires exactly three comma fields. "A,12,Pump fail" gives key "A,12" and text
            // "Pump fail"; text that itself contains a comma makes four fields and throws
            // ArgumentException.
            var splittedMessage = message.Split(',');
            if (splittedMessage.Length == 3)
            {
                var messageId = splittedMessage[0] + "," + splittedMessage[1];
                // Dictionary.Add throws ArgumentException when the key is already present.
                _messages.Add(messageId, new TruMessage(_newIndex++, messageId, splittedMessage[2], stateOfTru));
            }
            else
                throw new ArgumentException("Wrong message format: " + message);
        }

        public bool Select(string message) // Message = Id + Text
        {
            if (message == null)
                return false;
            var splittedMessage = message.Split(',');
            // Only the first two fields form the key and anything after them is ignored, so "A,12"
            // alone also selects that message.
            if (splittedMessage.Length > 1)
            {
                var messageId = splittedMessage[0] + "," + splittedMessage[1];
                if (_messages.ContainsKey(messageId))
                {
                    TruMessage newSelectedMessage = _messages[messageId];
                    // Returns true only when the selection actually changes. Reselecting the
                    // current message, an unknown id or null returns false and keeps the current
                    // selection.
                    if (!ReferenceEquals(newSelectedMessage, SelectedMessage))
                    {
                        SelectedMessage = newSelectedMessage;
                        return true;
                    }
                }
            }
            return false;
        }

        public int NumberOfMessages { get { return _messages.Count; } }

        public TruMessage SelectedMessage { get; private set; }

        /// <summary>
        /// Returns the dictionary's live value collection, so later Adds show up in it.
        /// </summary>
        public ICollection Values { get { return _messages.Values; } }
    }
}

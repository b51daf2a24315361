/*
 * Carries one text message with an event; the message is set in the constructor and read through
 * Message.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruDebugEventArgs : EventArgs
    {
        /// <summary>
        /// The constructor replaces the empty-string initialiser, so passing null leaves Message
        /// null.
        /// </summary>
        private readonly string _message = "";

        public TruDebugEventArgs(string message)
        {
            _message = message;
        }
        public String Message
        {
            get { return _message; }
        }
    }
}

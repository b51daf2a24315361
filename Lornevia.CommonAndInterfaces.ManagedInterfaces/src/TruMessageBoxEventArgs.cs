/*
 * Carries the text, title, button set and icon of a Windows Forms message box with an event; all
 * four are set in the constructor and never change.
 */
using System;
using System.Windows.Forms;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class TruMessageBoxEventArgs : EventArgs
    {
        private readonly string _message;
        private readonly string _title;
        private readonly MessageBoxButtons _buttons;
        private readonly MessageBoxIcon _icon;

        /// <summary>
        /// No argument is checked, so a null message or title is passed on as given.
        /// </summary>
        public TruMessageBoxEventArgs(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            _message = message;
            _title = title;
            _buttons = buttons;
            _icon = icon;
        }

        public string Message { get { return _message; } }
        public string Title { get { return _title; } }
        public MessageBoxButtons Buttons { get { return _buttons; } }
        public MessageBoxIcon Icon { get { return _icon; } }
    }
}

/*
 * Wraps a status message object so the viewer can use it as a view log message, and keeps the
 * wrapped object reachable through StatusMessage3 so the logger can act on it. Most properties
 * read and write straight through to the wrapped message, so edits change that object itself.
 * TimeStamp is the one value held only here, and UniqueId is never assigned past its initializer,
 * so it returns Guid.Empty for every instance.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.CommonWpfForms.StatusMessageViewer.LoggerHandling
{
    public class StatusLogMessage : IViewLogMessage, IStatusMessageContainter
    {
        private readonly IStatusMessage3 _statusMessage3;
        private readonly Guid _uniqueId = Guid.Empty;

        /// <summary>
        /// No null check: callers pass the result of an "as" cast, and a null stored here makes
        /// every forwarding property throw NullReferenceException when used.
        /// </summary>
        public StatusLogMessage(IStatusMessage3 statusMessage3)
        {
            _statusMessage3 = statusMessage3;
        }
        
        public IStatusMessage3 StatusMessage3
        {
            get { return _statusMessage3; }
        }

        public Guid UniqueId
        {
            get { return _uniqueId; }
        }

        public string MessageText
        {
            get { return _statusMessage3.MessageText;}
            set { _statusMessage3.MessageText = value;}
        }

        public string Source
        {
            get { return _statusMessage3.Source;}
            set { _statusMessage3.Source = value;}
        }

        public int Type
        {
            get { return _statusMessage3.Type;}
            set { _statusMessage3.Type= value;}
        }

        public string Time
        {
            get {return _statusMessage3.Time;}
        }

        public string Date
        {
            get {return _statusMessage3.Date;}
        }

        /// <summary>
        /// Stored only in this wrapper and not forwarded, so it is lost when a new wrapper is made
        /// for the same message.
        /// </summary>
        public double TimeStamp { get; set; }

        public int ID
        {
            get { return _statusMessage3.ID; }
        }

        public string MessageIdentifier
        {
            get { return _statusMessage3.MsgIdentifier;}
            set { _statusMessage3.MsgIdentifier= value;}
        }

        /// <summary>
        /// Read-only here; the logger treats any value above 0 as already acknowledged.
        /// </summary>
        public int Acked
        {
            get { return _statusMessage3.Acked; }
        }
    }
}

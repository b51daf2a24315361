// Stand-in for the native sonar core's status-message sink and log (a host). The messages that MsgLog
// and the components post are kept in the log, written to the server's standard output one line each,
// and passed on to the log's event clients.
using System;
using System.Collections.Generic;
using System.Globalization;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The status-message log: IStatusMessageSink3 takes messages in, IStatusMessageLogger lets
    /// clients follow, acknowledge and delete them (acknowledgements and deletions reach the
    /// IStatusMessageEventSink2 clients). A client or a query selects messages by a mask
    /// of MessageType bits and, with a filter, by source.
    /// </summary>
    public class StatusMessageLogger : CoreComponent, IStatusMessageSink3, IStatusMessageLogger
    {
        private readonly List<StatusMessage> messages = new List<StatusMessage>();
        private readonly List<Client> clients = new List<Client>();
        private int lastId;

        public void NotifyNewMessage(string bstrMessage, string bstrSource, int messageType, int flags)
        {
            Post(new StatusMessage(bstrSource, bstrMessage, messageType, string.Empty));
        }

        public void NotifyNewMessageByID(string bstrMsgIdentifier, string bstrSource, int messageType, string bstrMessage, string bstrAdditionalInfo, int flags)
        {
            string text = string.IsNullOrEmpty(bstrAdditionalInfo) ? bstrMessage : bstrMessage + " " + bstrAdditionalInfo;
            Post(new StatusMessage(bstrSource, text, messageType, bstrMsgIdentifier));
        }

        private void Post(StatusMessage message)
        {
            lock (messages)
            {
                message.SetId(++lastId);
                messages.Add(message);
            }
            Console.Out.WriteLine(message.Date + " " + message.Time + " " + (MessageType)message.Type + " " + message.Source + ": " +
                (string.IsNullOrEmpty(message.MsgIdentifier) ? string.Empty : "[" + message.MsgIdentifier + "] ") + message.MessageText);
            foreach (IStatusMessageEventSink client in ClientsOf(message))
            {
                client.NotifyNewMessage(message);
            }
        }

        private static bool Matches(IStatusMessage message, uint messageTypes, string filter)
        {
            return ((uint)message.Type & messageTypes) != 0 && (string.IsNullOrEmpty(filter) || message.Source == filter);
        }

        /// <summary>
        /// The clients to tell of the message, taken under the lock and called outside it.
        /// </summary>
        private List<IStatusMessageEventSink> ClientsOf(IStatusMessage message)
        {
            var found = new List<IStatusMessageEventSink>();
            lock (clients)
            {
                foreach (Client client in clients)
                {
                    if (Matches(message, client.MessageTypes, client.Filter))
                    {
                        found.Add(client.Sink);
                    }
                }
            }
            return found;
        }

        private List<StatusMessage> Select(uint messageTypes, string filter)
        {
            lock (messages)
            {
                return messages.FindAll(m => Matches(m, messageTypes, filter));
            }
        }

        /// <summary>
        /// A client that is no IStatusMessageEventSink is not added.
        /// </summary>
        public void AddEventClient(object client, uint messageTypes, string filter)
        {
            IStatusMessageEventSink sink = client as IStatusMessageEventSink;
            if (sink == null)
            {
                return;
            }
            lock (clients)
            {
                clients.Add(new Client { Sink = sink, MessageTypes = messageTypes, Filter = filter });
            }
        }

        public void RemoveEventClient(object client)
        {
            lock (clients)
            {
                clients.RemoveAll(c => ReferenceEquals(c.Sink, client));
            }
        }

        public void EnumMessages(uint messageTypes, string filter, out object enumMessages)
        {
            enumMessages = new ObjectEnumerator(Select(messageTypes, filter).ToArray());
        }

        /// <summary>
        /// A message of the log that is not yet acknowledged is marked and its clients told.
        /// </summary>
        public void AcknowledgeMessage(IStatusMessage message)
        {
            StatusMessage logged = message as StatusMessage;
            lock (messages)
            {
                if (logged == null || !messages.Contains(logged) || logged.Acked > 0)
                {
                    return;
                }
                logged.Acknowledge();
            }
            foreach (IStatusMessageEventSink client in ClientsOf(logged))
            {
                IStatusMessageEventSink2 client2 = client as IStatusMessageEventSink2;
                if (client2 != null)
                {
                    client2.NotifyMessageAcknowledged(logged);
                }
            }
        }

        public void DeleteMessage(IStatusMessage message)
        {
            StatusMessage logged = message as StatusMessage;
            lock (messages)
            {
                if (logged == null || !messages.Remove(logged))
                {
                    return;
                }
            }
            foreach (IStatusMessageEventSink client in ClientsOf(logged))
            {
                IStatusMessageEventSink2 client2 = client as IStatusMessageEventSink2;
                if (client2 != null)
                {
                    client2.NotifyMessageDeleted(logged);
                }
            }
        }

        public void DeleteAllMessages(uint messageTypes, string filter)
        {
            foreach (StatusMessage message in Select(messageTypes, filter))
            {
                DeleteMessage(message);
            }
        }

        public void GetMessageCountNotAcknowledged(uint messageTypes, string filter, ref int count)
        {
            count = Select(messageTypes, filter).FindAll(m => m.Acked == 0).Count;
        }

        private class Client
        {
            public IStatusMessageEventSink Sink;
            public uint MessageTypes;
            public string Filter;
        }

        /// <summary>
        /// A logged message, stamped with the local time it was posted.
        /// </summary>
        private class StatusMessage : IStatusMessage3
        {
            private readonly DateTime posted = DateTime.Now;
            private int id;
            private int acked;

            public StatusMessage(string source, string text, int type, string identifier)
            {
                Source = source;
                MessageText = text;
                Type = type;
                MsgIdentifier = identifier;
            }

            public string Source { get; set; }
            public string MessageText { get; set; }
            public int Type { get; set; }
            public string MsgIdentifier { get; set; }

            public int ID
            {
                get { return id; }
            }

            public int Acked
            {
                get { return acked; }
            }

            public string Time
            {
                get { return posted.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture); }
            }

            public string Date
            {
                get { return posted.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
            }

            public void SetId(int value)
            {
                id = value;
            }

            public void Acknowledge()
            {
                acked = 1;
            }
        }
    }
}

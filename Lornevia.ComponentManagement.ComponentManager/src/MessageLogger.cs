/*
 * Collects log messages in a static queue until RegisterCachedMessages replays them to MsgLog.
 * After that, LogMessage writes each message straight to MsgLog whenever MsgLog.IsOk holds.
 * IEnumUnknownImpl separately adapts a .NET enumerator to the IEnumUnknown interface.
 */
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.ComponentManagement.ComponentManager
{
    /// <summary>
    /// The values are distinct powers of two, but Log only handles Debug, Information, Warning and
    /// Error.
    /// </summary>
    enum MessageType
    {
        Debug = 0x0001,
        Error = 0x0002,
        SystemAlarm = 0x0004,
        OperationalAlarm = 0x0008,
        Warning = 0x0010,
        Information = 0x0020,
    }

    internal class MessageLogger
    {
        /// <summary>
        /// Shared by every caller in the process; it holds messages in arrival order.
        /// </summary>
        static Queue<MessageInfo> messages = new Queue<MessageInfo>();
        /// <summary>
        /// Starts true, so every message is queued until RegisterCachedMessages runs once.
        /// </summary>
        static bool caching = true;

        internal class MessageInfo
        {
            string message;
            MessageType type;
            internal MessageInfo(string m, MessageType t)
            {
                message = m;
                type = t;
            }

            internal MessageType Type
            {
                get { return type; }
            }

            internal string Text
            {
                get { return message; }
            }
        }

        internal static void LogMessage(string message, MessageType type)
        {
            // Both conditions are needed. If caching is off but MsgLog.IsOk is false, the message
            // is still queued, and only a later RegisterCachedMessages call writes it.
            if (caching == false && MsgLog.IsOk)
            {
                Log(message, type);
                return;
            }

            messages.Enqueue(new MessageInfo(message, type));
        }

        static void Log(string message, MessageType type)
        {
            // SystemAlarm and OperationalAlarm have no case here, so messages of those types are
            // dropped without being written.
            switch (type)
            {
                case MessageType.Debug:
                    {
                        MsgLog.LogDebugMessage(message);
                        return;
                    }
                case MessageType.Information:
                    {
                        MsgLog.LogInfoMessage(message);
                        return;
                    }
                case MessageType.Warning:
                    {
                        MsgLog.LogWarningMessage(message);
                        return;
                    }
                case MessageType.Error:
                    {
                        MsgLog.LogErrorMessage(message);
                        return;
                    }
            }
        }

        /// <summary>
        /// Replays the queue oldest first, empties it, then turns caching off so later LogMessage
        /// calls bypass the queue.
        /// </summary>
        internal static void RegisterCachedMessages()
        {
            foreach (MessageInfo i in messages)
            {
                Log(i.Text, i.Type);
            }
            messages.Clear();
            caching = false;
        }
    }

    /// <summary>
    /// Exposes any IEnumerator to interop callers as an IEnumUnknown.
    /// </summary>
    class IEnumUnknownImpl : IEnumUnknown
    {
        System.Collections.IEnumerator source;
        internal IEnumUnknownImpl(System.Collections.IEnumerator src)
        {
            source = src;
            source.Reset(); //Set the enumerator to the start position
        }

        void IEnumUnknown.Clone(out IEnumUnknown ppenum)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Ignores celt and returns at most one element per call. A pceltFetched of 0 tells the
        /// caller the sequence has ended.
        /// </summary>
        void IEnumUnknown.RemoteNext(uint celt, out object rgelt, out uint pceltFetched)
        {
            if (source.MoveNext())
            {
                rgelt = source.Current;
                pceltFetched = 1;
                return;
            }

            rgelt = null;
            pceltFetched = 0;
        }

        void IEnumUnknown.Reset()
        {
            source.Reset();
        }

        void IEnumUnknown.Skip(uint celt)
        {
            throw new System.NotImplementedException();
        }
    }
}

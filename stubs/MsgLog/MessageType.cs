// Stand-in for the message-log product's client API (Zalrozo.MsgLog.Api.Common.MessageType): the kinds
// of logged messages, numbered as the status-message types are, since the mediator (035) casts one to
// the other.
using System;

namespace Zalrozo.MsgLog.Api.Common
{
    /// <summary>
    /// Kinds of logged messages; single bits combine, All selects every kind.
    /// </summary>
    [Flags]
    public enum MessageType
    {
        Debug = 0x1,
        Error = 0x2,
        SystemAlarm = 0x04,
        OperationalAlarm = 0x08,
        Warning = 0x10,
        Information = 0x20,
        Maintenance = 0x40,
        All = 0xff
    }
}

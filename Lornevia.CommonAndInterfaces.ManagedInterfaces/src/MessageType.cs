using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Flags: single bits combine; AllFilter is 0xff. ImportantWarning and Critical are logged as a
    /// warning and an error.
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
        ImportantWarning = 0x80,
        Critical = 0x100,
        critical = Critical,
        AllFilter = 0xff
    }
}

/*
 * One log entry as a view shows it: a Guid identity, text, source, type, time, date and
 * acknowledgement value.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewLogMessage
    {
        Guid UniqueId { get; }

        string MessageText { get; set; }
        string Source { get; set; }
        int Type { get; set; }
        string Time { get; }
        string Date { get; }
        int ID { get; }
        string MessageIdentifier { get; set; }
        int Acked { get; }
    }
}

using System.Collections;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A transceiver unit message and the state it reports.
    /// </summary>
    public interface ITruMessageEventArgs
    {
        int MessageIndex { get; }
        string MessageId { get; }
        string Text { get; }
        TruMessageType TruMessageType { get; }
        ICollection Values { get; }
        TruState StateOfTru { get; set; }
    }
}

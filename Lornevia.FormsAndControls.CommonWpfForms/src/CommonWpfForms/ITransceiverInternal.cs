/*
 * Read-only transceiver details given as strings, plus a licence flag.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public interface ITransceiverInternal
    {
        string EthernetAddress { get; }
        string Status { get; }
        string Type { get; }
        bool Licenced { get; }
    }
}

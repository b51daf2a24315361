/*
 * Transceiver kinds numbered 0 to 8 by declaration order; TransceiverTypeUnknown is zero, so unset
 * values read as unknown.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumTransceiverType
    {
        TransceiverTypeUnknown,
        TransceiverTypeGPT,
        TransceiverTypeSBT,
        TransceiverTypeWBT,
        TransceiverTypeSonar,
        TransceiverTypeSNA,
        TransceiverTypeTIB,
        TransceiverTypeTOPAS,
        TransceiverTypeOctopus,
    }
}

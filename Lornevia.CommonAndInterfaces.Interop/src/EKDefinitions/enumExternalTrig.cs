/*
 * External trigger sources numbered 0 to 2; the zero default is ExtTrigNone.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumExternalTrig
    {
        ExtTrigNone,
        ExtTrigTransceiver,
        ExtTrigSerial,
    }
}

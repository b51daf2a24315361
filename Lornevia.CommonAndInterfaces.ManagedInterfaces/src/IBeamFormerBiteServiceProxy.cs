/*
 * A service proxy that configures BITE signal generation and BITE processing, each reporting
 * success as a boolean.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IBeamFormerBiteServiceProxy : IServiceProxy
    {
        bool SetSignalGenerator(BiteTxConfig txBiteConfig);
        bool SetBiteProcessing(BiteRxConfig rxBiteConfig);
    }
}

/*
 * Two callbacks from a Morse transmitter: one when its enabled state changes and one when its
 * progress changes.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public delegate void MorseTransmissionEnabledChanged(IMorseTransmitter sender, bool transmissionEnabled);

    public delegate void MorseTransmissionProgressChanged(IMorseTransmitter sender, MorseProgressEventArgs args);
}

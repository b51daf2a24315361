/*
 * Serializable, packed COM struct with a transceiver count, a transceiver config array and two
 * hint strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [Serializable, ComVisible(true), Guid("893409A1-92BA-4144-B357-CFB9E22E963F")]
    public struct PingConfiguration
    {
        public int NoOfTransceivers;
        public TransceiverConfig[] TransceiverConfig;
        public string HintSinceLast;
        public string HintSinceLastPing;
    }
}

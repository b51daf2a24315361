/*
 * Declares a COM-visible, IUnknown-based interface for sending a named telegram with a byte
 * payload to a native implementation.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Communication.Ntr
{
    // COM interface with native methods
    [ComVisible(true)]
    [Guid("121CC961-4A4C-41ea-823A-50452BEEEE04")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INtrCommunicationManagerSendTelegram
    {
        /// <summary>
        /// PreserveSig returns the Int32 HRESULT to the caller as is, with no exception on failure,
        /// so callers must check it themselves.
        /// </summary>
        [PreserveSig]
        Int32 SendNTRTelegram(String strName, Byte[] pData);
    }
}

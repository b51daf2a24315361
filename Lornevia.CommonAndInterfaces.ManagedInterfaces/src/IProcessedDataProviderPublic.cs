/*
 * COM interface that hands back processed data as a raw byte array for the caller to interpret.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true),
    Guid("0A6FA8A0-D3E4-4A79-B643-7B67E0C218B3"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProcessedDataProviderPublic
    {
        byte[] GetData();
    }
}

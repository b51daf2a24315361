/*
 * COM interface for building a keyed node tree. It appends keys, clears nodes, and copies a tree
 * in from another storage object. Keys are walked with OpenFirstKey followed by OpenNextKey.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E4CDCAAC-C31C-4477-93A4-4995DD38F2C6")]
    public interface IXmlAddNodeSupport
    {
        int AppendKey([In] string key);
        int ClearNodes();
        void AddNodeTree([In, MarshalAs(UnmanagedType.IUnknown)] object pIStorageFrom);
        int OpenFirstKey(out Object ppIUnkStructuredParameterStorage);
        int OpenNextKey(out Object ppIUnkStructuredParameterStorage);

    }
}

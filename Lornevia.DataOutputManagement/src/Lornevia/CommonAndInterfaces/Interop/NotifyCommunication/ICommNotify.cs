/*
 * Declares a COM notification interface, matched by its GUID, whose single DataReceived method
 * passes a reference to the first data byte and the byte count.
 */
namespace Lornevia.CommonAndInterfaces.Interop.NotifyCommunication
{
    #region

    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    #endregion

    [ComImport]
    [Guid("8A16FDB1-47BE-11D2-9F75-0000C07794BC")]
    [TypeIdentifier]
    public interface ICommNotify
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        void DataReceived([In] ref byte pData, [In] int nLength);
    }
}

/*
 * Imports a COM callback interface, fixed by its GUID, that delivers sensor data as a variant with
 * an integer data id.
 */
namespace Lornevia.CommonAndInterfaces.Interop.NotifySensor
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("3871A6D1-7E42-11D2-9FB2-0000C07794BC")]
    public interface ISensorNotify
    {
        [DispId(0x01)]
        void DataReceived(
            [In, MarshalAs(UnmanagedType.Struct)] ref object vSensorData,
            [In] int nDataId);
    }
}

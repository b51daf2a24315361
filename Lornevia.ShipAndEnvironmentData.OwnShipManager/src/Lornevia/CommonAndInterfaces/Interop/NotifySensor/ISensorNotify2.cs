/*
 * Imports a second COM callback interface delivering tagged sensor data with a data id, an
 * IUnknown payload, a time tag split into two 32-bit halves and a receiver name, plus a timeout
 * notice per data id.
 */
namespace Lornevia.CommonAndInterfaces.Interop.NotifySensor
{
    using System.Runtime.InteropServices;

    [ComImport]
    [Guid("F683756F-3398-4199-87B5-ED443F12CEF7")]
    public interface ISensorNotify2
    {
        [DispId(0x01)]
        void SensorDataReceivedTagedNamed(
            [In, MarshalAs(UnmanagedType.Struct)] ref object vSensorData, 
            [In] int nDataId, 
            [In, MarshalAs(UnmanagedType.IUnknown)] object pIUnkData, 
            [In] uint dwTimeTagLow, 
            [In] uint dwTimeTagHigh, 
            [In, MarshalAs(UnmanagedType.BStr)] string bstrReceiver);

        [DispId(0x02)]
        void SensorDataTimeout([In] int nDataId);
    }
}

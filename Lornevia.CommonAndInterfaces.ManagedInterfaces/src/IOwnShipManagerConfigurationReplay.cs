/*
 * Exposes to COM, as an IUnknown-based interface, loading and saving of transducer and sensor
 * configuration for replay. Every method passes its configuration object as a raw IUnknown. The
 * Save methods hand one back through an out parameter, and the Load methods take one in.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  [ComVisible(true)]
  [Guid("BEAAE245-E72A-4A83-8F06-6CF1D94FE644")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOwnShipManagerConfigurationReplay
  {
    void LoadReplayTransducerConfiguration([MarshalAs(UnmanagedType.IUnknown)]object ppIUnkEnum);

    void SaveReplayTransducerConfiguration([MarshalAs(UnmanagedType.IUnknown)]out object ppIUnkEnum);

    void LoadReplaySensorConfiguration([MarshalAs(UnmanagedType.IUnknown)] object ppIUnkEnum);
 
    void SaveReplaySensorConfiguration([MarshalAs(UnmanagedType.IUnknown)]out object ppIUnkEnum);
  }
}

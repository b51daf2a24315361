/*
 * Callback, visible to COM, that receives own-ship info marshalled as a raw IUnknown object.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  [Guid("393DFC9A-F741-41DD-80F4-4016ACBFAEBB")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComVisible(true)]
  public interface IOwnshipInfoSubscriber
  {
    void NotifyOwnshipInfo([MarshalAs(UnmanagedType.IUnknown)] object ownshipInfo);
  }
}

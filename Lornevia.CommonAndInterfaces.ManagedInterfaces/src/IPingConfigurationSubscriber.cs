/*
 * Callback, visible to COM, that receives a new ping configuration as a raw IUnknown together with
 * a changeHint string.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  [ComVisible(true)]
  [Guid("9F2E71CE-038D-4111-9AB4-AB862164B7A3")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPingConfigurationSubscriber
  {
    void NotifyNewConfiguration([MarshalAs(UnmanagedType.IUnknown)] object configuration, string changeHint);
  }
}

using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Publisher of ping configurations that is visible to COM. Subscribers are registered and
  /// removed as raw IUnknown objects, and the current configuration is handed out through an out
  /// parameter marshalled as IUnknown rather than as a return value.
  /// </summary>
  [ComVisible(true)]
  [Guid("F61AFE7D-9112-4FE5-868A-49BA519323BF")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPingConfigurationProvider
  {
    void AddPingConfigurationSubscriber([MarshalAs(UnmanagedType.IUnknown)] object subscriber);

    void RemovePingConfigurationSubscriber([MarshalAs(UnmanagedType.IUnknown)] object subscriber);

    void GetCurrentPingConfiguration([MarshalAs(UnmanagedType.IUnknown)]out object config);
  }
}

using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Publish and subscribe source of own-ship info visible to COM. Subscribers are added and
  /// removed as raw IUnknown objects, and the latest info is read as an untyped object.
  /// </summary>
  [Guid("94910940-725A-4319-9FF6-36D232600E56")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [ComVisible(true)]
  public interface IOwnshipInfoProvider
  {
    void AddOwnshipInfoSubscriber([MarshalAs(UnmanagedType.IUnknown)] object subscriber);
    void RemoveOwnshipInfoSubscriber([MarshalAs(UnmanagedType.IUnknown)] object subscriber);
    object CurrentOwnshipInfo { get; }
  }
}

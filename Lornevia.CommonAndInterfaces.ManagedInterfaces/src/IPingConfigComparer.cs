using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Compares a ping configuration, visible to COM, against another passed as a raw IUnknown, and
  /// returns the result as a string rather than a number.
  /// </summary>
  [ComVisible(true)]
  [Guid("754768EA-B301-4E7B-8278-6A020CA459FA")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPingConfigComparer
  {
    string CompareTo([MarshalAs(UnmanagedType.IUnknown)]object theOther);
  }
}

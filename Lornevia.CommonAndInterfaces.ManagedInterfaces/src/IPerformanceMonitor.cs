using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// COM logging interface; log points must be added by name before they are updated.
  /// </summary>
  [ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPerformanceMonitor
  {
    /// <summary>
    /// Add a log point
    /// </summary>
    /// <param name="theName">Name</param>
    /// <param name="theDescription">Should contain unit if any</param>
    /// <param name="logType">PerformanceMonitorTypes</param>
    /// <returns>True if success</returns>
    bool AddLogPoint(string theName, string theDescription, string logType);
    /// <summary>
    /// Add a value to a given Log point. Only for loggable types
    /// </summary>
    /// <param name="theName">LogPoint name</param>
    /// <param name="logTime">log time</param>
    /// <param name="newValue">log value</param>
    /// <returns></returns>
    bool UpdateLogPoint(string theName, ulong logTime, int newValue);
    /// <summary>
    /// Remove LogPoint
    /// </summary>
    /// <param name="theName"></param>
    /// <returns></returns>
    bool RemoveLogPoint(string theName);
  }
}

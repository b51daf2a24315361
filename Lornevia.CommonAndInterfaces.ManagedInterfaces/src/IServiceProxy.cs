/*
 * COM interface for a service proxy. It reports whether it is connected and has a settable
 * application name and a switch for generating trace information.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Summary description for IServiceProxy
    /// </summary>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IServiceProxy
    {
        #region properties
        bool IsConnected { get; }
        string ApplicationName { get; set; }
        bool GenerateTraceInfo { get; set; }
        #endregion
    }
}

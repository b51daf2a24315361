/*
 * Exposes to COM, under a fixed interface GUID, a lookup that maps an IP address string to an
 * adapter identifier string.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Interface for managed implementation
    /// </summary>
    [ComVisible(true)]
    [Guid("33EC3838-CE90-40a6-AE08-8636A9B39F75")]
    public interface INetworkAdapter
    {
      string GetAdapterId(string ipAddress);
    }
}

/*
 * A COM interface for a BOOTP address server. It looks up, assigns and changes IP addresses by
 * MAC, and keeps a configurable numeric range and a subnet map held as one string.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("9F697DE4-03B8-48C1-89A8-E7842FB8A5A7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IBootpServer
    {
        /// <summary>
        /// The limits are plain integers, and nothing here checks that the lower limit stays below
        /// the upper one.
        /// </summary>
        int IpRangeLimitUpper
        {
            get;
            set;
        }

        int IpRangeLimitLower
        {
            get;
            set;
        }

        string GetIp(string mac);
        bool SetIp(string mac, string ip);
        bool ChangeIp(string oldIp, string newIp);
        string IpSubnetMap
        {
            get;
            set;
        }

    }
}

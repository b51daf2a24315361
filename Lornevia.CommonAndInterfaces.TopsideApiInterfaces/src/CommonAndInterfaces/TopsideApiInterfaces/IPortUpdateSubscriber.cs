namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary> Interface for port update subscribers</summary>
    [ComVisible (true),
     Guid ("B6F0558D-B2D4-4B57-AC1B-778AD1230D61"),
     InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPortUpdateSubscriber
    {
        /// <summary> Method invoke when lan ports are updated </summary>
        /// <param name="info"> updated lan port info </param>
        void LanPortsUpdated (LanPortInfoList info);

        /// <summary> Method invoke when com ports are updated </summary>
        /// <param name="info"> updated com port info </param>
        void ComPortsUpdated (ComPortInfoList info);

        /// <summary> Method used to monitor TX Traffic </summary>
        /// <param name="cookie"> Client identifier </param>
        /// <param name="txText"> Data being transmitted </param>
        void NewTxString (int cookie, byte[] txText);

        /// <summary> Method used to monitor RX Traffic </summary>
        /// <param name="cookie"> Client identifier </param>
        /// <param name="rxText"> Data being received </param>
        void NewRxString (int cookie, byte[] rxText);
    }
}

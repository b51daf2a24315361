using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// This structure defines information about a LAN port
    /// </summary>
    [ComVisible(true)]
    [Guid("29E8A690-66F5-4293-A33D-E26E55FE2CB4")]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")]
    public struct LanPortInfo
    {
        /// <summary>
        /// Name of the port
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String PortName;

        /// <summary>
        /// Display name of the port
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String DisplayName;

        /// <summary>
        /// protocol
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String Protocol;

        /// <summary>
        /// Remote IP address
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String RemoteIPadr;

        /// <summary>
        /// Remote port number
        /// </summary>
        [DataMember]
        public Int32 RemotePort;
    }
}

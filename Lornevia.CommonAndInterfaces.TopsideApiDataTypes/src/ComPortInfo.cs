using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;


namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// This structure defines infomration about a Com port
    /// </summary>
    [ComVisible(true)]
    [Guid("8B8D4E39-9566-4920-A9F6-6904906DDD8E")]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")]
    public struct ComPortInfo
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
        /// resource name
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String ResourceName;

        /// <summary>
        /// parity
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String Parity;

        /// <summary>
        /// Baudrate
        /// </summary>
        [DataMember]
        public Int32 BaudRate;

        /// <summary>
        /// Databits
        /// </summary>
        [DataMember]
        public Int32 DataBits;
    }
}

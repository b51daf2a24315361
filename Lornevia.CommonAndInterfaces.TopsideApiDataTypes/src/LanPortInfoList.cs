using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Information list of LAN ports
    /// </summary>
    [ComVisible(true)]
    [Guid("A4BCAAC3-55F0-4775-B1D5-73BE209D95AF")]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")]
    public struct LanPortInfoList
    {
        /// <summary>
        /// Number of valid contents in Ports list
        /// </summary>
        [DataMember]
        public Int32 ValidPorts;

        /// <summary>
        /// List of LAN ports
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24 /*MaxPorts*/)]
        public LanPortInfo[] Ports;
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Information list of ports
    /// Converted from C-array constant length, typres are arbitrary in evry case
    /// </summary>
    [ComVisible(true)]
    [Guid("CBA90835-9ADF-4AA7-9902-05192D956302")]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.SensorManagement")]
    public struct ComPortInfoList
    {
        /// <summary>
        /// Number of valid contents in Ports list
        /// </summary>
        [DataMember]
        public Int32 ValidPorts;

        /// <summary>
        /// List of com ports
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24 /*MaxPorts*/)]
        public ComPortInfo[] Ports;
    }
}

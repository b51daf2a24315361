using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// When marshalled, ProfilePoints always fills 45 inline slots, whatever ValidPoints holds.
    /// Each point takes 28 bytes with Pack = 1, so the array takes 1260 bytes.
    /// </summary>
    [ComVisible(true)]
    [Guid("80591C0D-8764-4714-AE7A-74FC831479BA")]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BottomProfileData
    {
        /// <summary>
        /// Name of the fan.
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.BStr)]
        public String FanName;
        [DataMember]
        public UInt64 Time;
        /// <summary>
        /// Description for variable PingNumber.
        /// </summary>
        [DataMember]
        public UInt32 PingNumber;
        /// <summary>
        /// Description for variable ValidPoints.
        /// </summary>
        [DataMember]
        public Int32 ValidPoints;
        /// <summary>
        /// Description for variable ProfilePoints.
        /// </summary>
        [DataMember]
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 45)]
        public BottomProfilePoint[] ProfilePoints;
    }
}

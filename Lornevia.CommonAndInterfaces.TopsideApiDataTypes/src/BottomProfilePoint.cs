using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Pack = 1 leaves no padding: three 8-byte doubles and a 4-byte Int32 make 28 bytes. The field
    /// order must match the native layout.
    /// </summary>
    [ComVisible(true)]
    [Guid("80FE11C7-313A-46F7-B91A-DA2721E04CB4")]
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BottomProfilePoint
    {
        /// <summary>
        /// Description for variable RelDistanceX.
        /// </summary>
        [DataMember]
        public Double RelDistanceX;
        /// <summary>
        /// Description for variable RelDistanceY.
        /// </summary>
        [DataMember]
        public Double RelDistanceY;
        /// <summary>
        /// Description for variable RelDistanceZ.
        /// </summary>
        [DataMember]
        public Double RelDistanceZ;
        /// <summary>
        /// Description for variable Quality.
        /// </summary>
        [DataMember]
        public Int32 Quality;
    }
}

using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// The sample arrays of a sonar data package, with the sample count and data type of each and
    /// pointers to the pinned arrays.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.Processing")]
    public struct SonarSampleData
    {
        [DataMember] public int[] Int32Array;
        [DataMember] public int SampleCount0;
        [DataMember] public uint ArrayDataType0;
        public IntPtr Int32ArrayPtr;

        [DataMember] public byte[] ByteArray;
        [DataMember] public int SampleCount1;
        [DataMember] public uint ArrayDataType1;
        public IntPtr BytesPtr;

        [DataMember] public short[] Int16Array;
        [DataMember] public int SampleCount2;
        [DataMember] public uint ArrayDataType2;
        public IntPtr Int16ArrayPtr;
    }
}

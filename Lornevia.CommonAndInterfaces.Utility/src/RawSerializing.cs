using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Copies a sequential-layout struct to and from its raw byte form (the form the native core
    /// publishes and the file formats store).
    /// </summary>
    public static class RawSerializing
    {
        /// <summary>
        /// The raw bytes of a struct (or boxed value).
        /// </summary>
        public static byte[] Serialize(object anything)
        {
            int rawSize = Marshal.SizeOf(anything);
            IntPtr buffer = Marshal.AllocHGlobal(rawSize);
            try
            {
                Marshal.StructureToPtr(anything, buffer, false);
                byte[] rawData = new byte[rawSize];
                Marshal.Copy(buffer, rawData, 0, rawSize);
                return rawData;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// A struct of type anyType read from the start of rawData; a shorter buffer fills the leading
        /// fields and leaves the rest zero.
        /// </summary>
        public static object Deserialize(byte[] rawData, Type anyType)
        {
            int rawSize = Marshal.SizeOf(anyType);
            IntPtr buffer = Marshal.AllocHGlobal(rawSize);
            try
            {
                byte[] data = new byte[rawSize];
                Array.Copy(rawData, data, Math.Min(rawSize, rawData.Length));
                Marshal.Copy(data, 0, buffer, rawSize);
                return Marshal.PtrToStructure(buffer, anyType);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}

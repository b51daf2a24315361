/*
 * Appends numeric values to the end of a byte array. Each public writer passes its value to one
 * shared helper, which grows the array by the value's marshalled size and copies the value's
 * bytes, reversed, into the new tail.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    public class DataConversionUtilities
    {
        #region Public Methods

        #region Byte Array Functions


        public static void WriteInt(ref Byte[] byteArray, int value)
        {
            WriteGeneric(ref byteArray, value);
        }

        public static void WriteShort(ref Byte[] byteArray, Int16 value)
        {
            WriteGeneric(ref byteArray, value);
        }

        public static void WriteLong(ref Byte[] byteArray, long value)
        {
            WriteGeneric(ref byteArray, value);
        }

        public static void WriteFloat(ref Byte[] byteArray, float value)
        {
            WriteGeneric(ref byteArray, value);
        }

        private static void WriteGeneric(ref Byte[] byteArray, dynamic value)
        {
            // A null array is left null and nothing is written.
            if (byteArray == null)
                return;

            var indx = byteArray.GetLength(0);
            // Marshal.SizeOf on the boxed value gives 2 for a short, 4 for an int or float and 8
            // for a long. For example, an array of length 3 given an int grows to 7, and the bytes
            // land at indexes 3 to 6.
            var sizeOfType = Marshal.SizeOf((object)value);

            Array.Resize(ref byteArray, indx + sizeOfType);

            if (byteArray == null)
                return;
            // Because value is dynamic, GetBytes resolves to the overload for its runtime type, so
            // the byte count matches the size used for the resize.
            var valueArray = BitConverter.GetBytes(value);
            // values are always written with reversed byte order
            Array.Reverse(valueArray);
            Array.Copy(valueArray, 0, byteArray, indx, sizeOfType);
        }

 
        #endregion Byte Array

        #endregion Public Methods
    }
}

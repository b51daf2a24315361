using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Lornevia.CommonAndInterfaces.Utility
{
    /// <summary>
    /// Marshaller that converts from COM IFont to .net FONT.
    /// Example of use:
    /// [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Utility.FontMarshaler")]
    /// Utility.FontMarshaler log marshaller
    /// </summary>
    public class FontMarshaler : ICustomMarshaler
    {
        /// <summary>
        /// Constructor 
        /// </summary>
        public FontMarshaler()
        {
        }

        /// <summary>
        /// COM to Managed FONT
        /// </summary>
        /// <param name="pNativeData"></param>
        /// <returns></returns>
        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            // A null interface pointer maps to a null Font, with no COM call made.
            if (pNativeData.Equals(IntPtr.Zero))
                return null;
            // Get
            IFont font = null;
            try
            {
                //We need to first increment the reference count because the Marshaller.Release(native)
                //is the last statement from GetObjectForIUnknown
                Marshal.GetObjectForIUnknown(pNativeData);
                //Convert
                font = (IFont)Marshal.GetObjectForIUnknown(pNativeData);
            }
            catch (Exception e)
            {
                e.ToString();
            }
            // The managed Font is built from the GDI font handle that the IFont exposes. Any
            // exception from the lookup above is swallowed, so font is used here whatever the
            // outcome of the try.
            return Font.FromHfont(font.hFont);
        }

        /// <summary>
        /// Should return the native pointer, not used 
        /// </summary>
        /// <param name="ManagedObj">Should return the native pointer, not used</param>
        /// <returns>IntPtr.Zero</returns>
        public IntPtr MarshalManagedToNative(object ManagedObj)
        {
            // Only the native-to-managed direction is supported. Any managed value marshals as a
            // null pointer.
            return IntPtr.Zero;
        }

        /// <summary>
        /// nop
        /// </summary>
        /// <param name="ManagedObj"></param>
        public void CleanUpManagedData(object ManagedObj)
        {
        }

        /// <summary>
        /// nop
        /// </summary>
        /// <returns></returns>
        public int GetNativeDataSize()
        {
            // Returns 0 because this marshaler allocates no native buffer.
            return 0;
        }

        /// <summary>
        /// nop
        /// </summary>
        /// <param name="pNativeData"></param>
        public void CleanUpNativeData(IntPtr pNativeData)
        {
        }
    }
}

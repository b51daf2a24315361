/*
 * Two static properties each convert the pointer from their Module1 function into a managed string
 * with Marshal.PtrToStringAnsi on every read, giving null for a zero pointer.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.Interop.ParameterText
{
    public class TestTankManager
    {
        public static string TestTankManagerString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TestTankManagerString()); }
        }

        public static string TestTankSerialPortNameString
        {
            get { return Marshal.PtrToStringAnsi(Module1.TestTankSerialPortNameString()); }
        }
    }
}

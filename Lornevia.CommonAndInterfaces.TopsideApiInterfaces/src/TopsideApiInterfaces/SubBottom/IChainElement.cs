/*
 * COM-visible single processing step that takes one ping's float samples and returns a float
 * array.
 */
using System.Runtime.InteropServices;

namespace Lornevia.TopsideApiInterfaces.SubBottom
{
    [ComVisible(true)]
    [Guid("8378CFB9-60B0-4560-A49C-255D84266FB7")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IChainElement
    {
        float[] ProcessPing(float[] inputData);
    }
}

/*
 * COM interface giving beam positions and direction for a ping. Each method also reports a status
 * code through its out result parameter.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IRefractionBeam
    {
        VectorI RelativePosition(int sample, int pingNo, out int result);

        VectorI BeamDirection(int pingNo, out int result);

        VectorI[] PositionData(int pingNo, int samples, out int result);
    }
}

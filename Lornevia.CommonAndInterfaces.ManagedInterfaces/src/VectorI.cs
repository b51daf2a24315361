namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Three-component vector passed to and from the native core (a direction, a position or a
    /// speed).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VectorI
    {
        public double X;
        public double Y;
        public double Z;
    }
}

/*
 * Serializable, packed COM struct with an audio beam index, a fan count and a fan config array.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [Serializable, ComVisible(true), Guid("E7C6A669-54C4-460B-871A-158864A86EC4")]
    public struct RxConfiguration
    {
        public int AudioBeamIndex;
        public int NoOfFans;
        public FanConfig[] Fans;
    }
}

/*
 * Four packed doubles, roll, pitch, heave and heading, in sequential COM layout; the field order
 * is the native layout.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("08A0E150-5CF1-47FF-8F71-BFF3C15A2C28")]
    public struct MotionData
    {
        public double Roll;
        public double Pitch;
        public double Heave;
        public double Heading;
    }

}

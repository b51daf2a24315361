/*
 * Packed COM struct for one channel: a BSTR ChannelID followed by doubles for frequency,
 * bandwidth, pulse length, sound velocity, sample interval, Rx beam widths and direction, Tx
 * direction and opening, slope, sweep rate, Absoption, gain, equivalent beam angle and Tx power.
 * Pack 1 leaves no padding, so inserting or reordering fields changes the native layout.
 */
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 1)]
    [ComVisible(true), Guid("24691B74-3D1A-47D5-8F11-822017A9158C")]
    public struct SChannelInfo
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string ChannelID;
        public double Frequency;
        public double BandWidth;
        public double PulseLength;
        public double SoundVelocity;
        public double SampleInterval;
        public double RxBeamWidthVertical;
        public double RxBeamWidthHorizontal;
        public double RxDirectionX;
        public double RxDirectionY;
        public double TxDirectionX;
        public double TxDirectionY;
        public double TxOpeningX;
        public double TxOpeningY;
        public double Slope;
        public double SweepRate;

        public double Absoption;
        public double Gain;
        public double EquivalentBeamAngle;
        public double TxPower;
    }

}

/*
 * Gives the ping-record header a fixed, blittable 256-byte layout. Every field is a primitive or a
 * fixed buffer, so the struct can be copied by pointer and sizeof yields 256. Offsets follow from
 * the declared order: for example, SoundVelocity sits at 32 and ShipYcoordinate at 128.
 */
using System.Runtime.InteropServices;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// The 256-byte header of an XTF ping record, packed as the XTF format lays it out; the
    /// record length (a DWORD) and the two reserved words are held as 16-bit halves. The channel
    /// headers and their samples follow it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public unsafe struct XTFPINGHEADER
    {
        public ushort MagicNumber;
        public byte HeaderType;
        public byte SubChannelNumber;
        public ushort NumChansToFollow;
        public ushort Reserved1;
        public ushort Reserved1a;
        /// <summary>
        /// Read in little-endian order, the first half holds the low 16 bits. A 70000-byte record
        /// (0x11170) gives 4464 here and 1 in NumBytesThisRecord2.
        /// </summary>
        public ushort NumBytesThisRecord1;
        public ushort NumBytesThisRecord2;
        public ushort Year;
        public byte Month;
        public byte Day;
        public byte Hour;
        public byte Minute;
        public byte Second;
        public byte HSeconds;
        public ushort JulianDay;
        public uint EventNumber;
        public uint PingNumber;
        public float SoundVelocity;
        public float OceanTide;
        public uint Reserved2;
        public float ConductivityFreq;
        public float TemperatureFreq;
        public float PressureFreq;
        public float PressureTemp;
        public float Conductivity;
        public float WaterTemperature;
        public float Pressure;
        public float ComputedSoundVelocity;
        public float MagX;
        public float MagY;
        public float MagZ;
        public float AuxVal1;
        public float AuxVal2;
        public float AuxVal3;
        public float AuxVal4;
        public float AuxVal5;
        public float AuxVal6;
        public float SpeedLog;
        public float Turbidity;
        public float ShipSpeed;
        public float ShipGyro;
        /// <summary>
        /// The four doubles sit at offsets 128, 136, 160 and 168, all multiples of 8, so the
        /// declared order leaves no alignment gaps for them.
        /// </summary>
        public double ShipYcoordinate;
        public double ShipXcoordinate;
        public ushort ShipAltitude;
        public ushort ShipDepth;
        public byte FixTimeHour;
        public byte FixTimeMinute;
        public byte FixTimeSecond;
        public byte FixTimeHsecond;
        public float SensorSpeed;
        public float KP;
        public double SensorYcoordinate;
        public double SensorXcoordinate;
        public ushort SonarStatus;
        public ushort RangeToFish;
        public ushort BearingToFish;
        public ushort CableOut;
        public float Layback;
        public float CableTension;
        public float SensorDepth;
        public float SensorPrimaryAltitude;
        public float SensorAuxAltitude;
        public float SensorPitch;
        public float SensorRoll;
        public float SensorHeading;
        public float Heave;
        public float Yaw;
        public uint AttitudeTimeTag;
        public float DOT;
        public uint NavFixMilliseconds;
        public byte ComputerClockHour;
        public byte ComputerClockMinute;
        public byte ComputerClockSecond;
        public byte ComputerClockHsec;
        public short FishPositionDeltaX;
        public short FishPositionDeltaY;
        public byte FishPositionErrorCode;
        /// <summary>
        /// Eleven reserved bytes fill offsets 245 to 255 and bring the header to exactly 256 bytes.
        /// A fixed buffer keeps the struct blittable, which a byte[] would not.
        /// </summary>
        public fixed byte ReservedSpace2[11];
    }
}

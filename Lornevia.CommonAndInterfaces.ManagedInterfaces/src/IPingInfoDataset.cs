/*
 * Holds the metadata of one ping through two COM interfaces. The read side exposes ping time and
 * number, navigation and motion, transducer offsets, sound speed, voltage, and the transmit and
 * receive sector and channel lists. It can also copy everything out into an SPingInfo through
 * GetPingInfo. The control side writes the data in through SetPingInfo and SetMiscPingInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// This interface is IUnknown-based, so COM clients reach its members by declaration order.
    /// Adding or reordering members changes the vtable layout those clients rely on.
    /// </summary>
    [ComVisible(true),
    Guid("FF031231-E050-41F7-B602-81AB0B5D918E"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPingInfoDataset
    {
        void GetPingInfo(out SPingInfo pingInfo);

        ulong PingTime { get; }
        int PingNumber { get; }
        double Latitude { get; }
        double Longitude { get; }
        double Speed { get; }
        double Heading { get; }
        double Heave { get; }
        double Roll { get; }
        double Pitch { get; }
        double VesselDepth { get; }

        double TransducerOffsetX { get; }
        double TransducerOffsetY { get; }
        double TransducerOffsetZ { get; }
        double RelativeTransducerHeading { get; }
        double SoundVelocity { get; }

        double TransmitSoundSpeed { get; }
        double Voltage { get; }
        int TransmitSectorCount { get; }
        IDatasetSector[] TransmitSectors { get; }
        int TransmitChannelCount { get; }
        ITransmitChannel[] TransmitChannels { get; }
        IAntennaDescription[] TransmitAntennaDescriptions { get; }
        double PingStartTime { get; }
        double PingEndTime { get; }
        double ProcessingTransducerDepth { get; }
        IDatasetSector[] ReceiveSectors { get; }
        int ReceiveChannelCount { get; }
        IReceiveChannel[] ReceiveChannels { get; }
    }

    [ComVisible(true),
    Guid("64B37E28-9E43-4B64-8C1B-D0EDCFC67C9C"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IPingInfoDatasetControl
    {
        void SetPingInfo(SPingInfo pingInfo);
        void SetMiscPingInfo(SMiscPingInfo pingInfo);
    }
}

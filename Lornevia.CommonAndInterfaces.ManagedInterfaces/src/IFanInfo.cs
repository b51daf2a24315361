/*
 * COM-visible fan description. It sets location and configuration and tests whether it holds a
 * channel. Channel processors request TVG data and disconnect through it. It also gives range
 * interval, ping start and the channel list.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("1BE84695-99E4-4600-87CD-422002F42A40")]
    public interface IFanInfo
    {
        void SetLocation(string location);

        void SetConfiguration(FanConfig config);

        bool ContainChannel(string channel);

        object RequestTvg(IChannelProcessor punk, int length, int reqTVG);

        void Disconnect(IChannelProcessor punk);

        double GetRangeInterval();

        bool PingStart();

        object GetChannelList();
    }
}

/*
 * The write side for channel info. ChannelCount is set-only, and each channel's info is taken from
 * a source object marshalled as a raw IUnknown, so any COM object can be passed.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    #region Interface IChannelInfoDatasetControl

    [Guid("49812F26-5F9B-402D-845A-6CB536AAEDAE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IChannelInfoDatasetControl
    {
        void SetChannelInfoFrom(int channelNo, [In, MarshalAs(UnmanagedType.IUnknown)] Object channelInfoSource);
        int ChannelCount { set; }
    }

    #endregion
}

/*
 * A COM interface for processing pings on a channel. Both prepare methods take a time and ping
 * number, one also taking a dataset marshalled as IUnknown, while ProcessPing takes only an
 * integer cookie. The fan, channel object and refresh parameter are set separately.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;

    #region Interface IChannelProcessor

    [Guid("779EA49A-1D22-478B-9BF7-82782709F5AB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IChannelProcessor
    {
        void Disconnect();
        void SetFan(IFanInfo punk);
        void Refresh(string parameter);
        void PrepareProcessPing(ulong time, int pingNo);
        void ProcessPing(int cookie);
        void SetChannelObject(Object channel);
        void PrepareProcessPingByDataset(ulong time, int pingNo, 
                                        [In, MarshalAs(UnmanagedType.IUnknown)] Object dataset);

        /// <summary>
        /// Returns a short value for one sample index, with tvgType selecting which kind of TVG
        /// value is read.
        /// </summary>
        short GetTvgValue(int sampleNo, int tvgType);
    }

    #endregion
}

/*
 * Read-only COM access to channel information records, fetched by index or by channel id, with the
 * channel count exposed.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    #region Interface IChannelInfoDataset 

    [Guid("42BB982C-427B-4371-A84E-58CA54681C8E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface IChannelInfoDataset
    {
        /// <summary>
        /// Results come back through out struct parameters rather than return values, so each call
        /// fills one SChannelInfo.
        /// </summary>
        void GetChannelInfoByIndex(int index, [Out] out SChannelInfo theChannelInfo);
        void GetChannelInfoByName(string channelId, [Out] out SChannelInfo theChannelInfo);

        int ChannelCount { get; }
    }

    #endregion
}

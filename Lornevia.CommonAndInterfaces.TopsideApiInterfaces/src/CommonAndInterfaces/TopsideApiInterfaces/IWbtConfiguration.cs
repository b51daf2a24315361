/*
 * Describes the channel setup of one WBT over COM: a channel count, beam type and type name, with
 * each channel's configuration fetched by index.
 */
using System;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    [ComVisible (true), Guid ("CC3E618F-780A-474D-9416-CC0CE37BE87C"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface IWbtConfiguration
    {
        Int32 NoOfChannels {get;}
        Int32 BeamType { get;}
        string WBTType { get;}        
        void GetChannelByIndex(Int32 index, out IChannelConfig channelConfig);
    }
}

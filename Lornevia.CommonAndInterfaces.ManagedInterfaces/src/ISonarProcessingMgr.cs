/*
 * COM interface for sonar processing. It looks up channel data, fan info and fan channels by name,
 * issues cookies and resends data. It opens subscriptions for a data specification and a
 * subscriber passed as bare IUnknown, and closes them by cookie.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true), 
     Guid("F46CEC89-40C5-43d6-A1F5-F9AC5066A868"), 
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]    
    public interface ISonarProcessingMgr
    {
        Object FindChannelData(string channel);
        int NextCookie();

        IFanInfo GetFanInfo(string channel);
        void ResendData();
        
        object FindFanChannels(string fan); //Lormemex.Pulsenu.FANCHANNELS
        int  OpenSubscription(string bstrDataSpecification, [MarshalAs(UnmanagedType.IUnknown)] Object subscriber);

        void CloseDataSubscription(int lCookie);
    }
}

/*
 * Proxy for the markers output service. It registers no callback, so ConnectToServer uses the
 * Initialize overload that takes only the address. Each call marks the service faulted and logs on
 * failure, then returns 0, false or nothing instead of throwing.
 */
using System;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.SounderOutputManagement;
using Lornevia.WcfUtilities.Base;
using Lornevia.WcfUtilities.Intranet;
using System.Reflection;

namespace SonarTopsideProxies.SounderOutputManagement
{
    [ServiceProxyBehaviorAttribute()]
    public class MarkersOutputServiceProxy : IntranetProxyBase<IMarkersOuputService>, IMarkersOuput
    {
        public override void Shutdown()
        {
            Terminate();
        }

        public override void ConnectToServer(string baseAddress)
        {
            Initialize(baseAddress);
        }

        public int GetChannelNr(string thisChannelId)
        {
            try
            {
                return Service.GetChannelNr(thisChannelId);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            // A caller cannot tell a failed call from a service result of 0.
            return 0;
        }

        public bool IsMarkersOutputActive()
        {
            try
            {
                return Service.IsMarkersOutputActive();
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
            // False is also the failure result, so an unreachable service reads as inactive.
            return false;
        }

        public void SendMarker(ulong mtime, string markerText)
        {
            try
            {
                // A failed send is logged and dropped; the marker is neither retried nor queued.
                Service.SendMarker(mtime, markerText);
            }
            catch (Exception ex)
            {
                SetServiceFaulted();
                LogMessage(MethodBase.GetCurrentMethod().Name + " failed: " + ex.Message, LogLevel.ERROR);
            }
        }
    }
}

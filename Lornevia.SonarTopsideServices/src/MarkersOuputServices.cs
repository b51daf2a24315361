/*
 * Exposes marker output operations as an intranet WCF service by forwarding each call to an
 * IMarkersOuput instance found through LocateService. The instance is looked up on first use under
 * a lock and dropped again when the service closes, so a later call would look it up afresh.
 */
using System;

using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.SounderOutputManagement;
using Lornevia.WcfUtilities.Intranet;
using Lornevia.WcfUtilities.Server;

namespace Lornevia.SonarTopsideServices
{
    [IntranetServiceBehavior]
    public class MarkersOuputServices : ServiceBase, IMarkersOuputService
    {
        public MarkersOuputServices()
        {
            LogMessage("MarkersOuputServices.CTOR", 0);
        }

        protected override void OnServiceClosing()
        {
            LogMessage("MarkersOuputServices.OnServiceClosing", 0);

            // Release references so that the garbage collector can do its job.
            _markersOuput = null;
        }

        private object _myLock = new object();
        /// <summary>
        /// The lookup runs under _myLock so concurrent calls do not both locate. A null result is
        /// not cached, so the next access tries again, and the forwarding methods below then throw
        /// NullReferenceException.
        /// </summary>
        public IMarkersOuput MarkersOuput
        {
            get
            {
                lock (_myLock)
                {
                    if (null == _markersOuput)
                    {
                        _markersOuput = LocateService<IMarkersOuput>();
                    }
                    return _markersOuput;
                }
            }
        }
        
        private IMarkersOuput _markersOuput;

        #region IMarkersOuputService Members

        public int GetChannelNr(string thisChannelId)
        {
            return MarkersOuput.GetChannelNr(thisChannelId);
        }
        public bool IsMarkersOutputActive()
        {
            return MarkersOuput.IsMarkersOutputActive();
        }



        public void SendMarker(UInt64 mtime, string markerText)
        {
            MarkersOuput.SendMarker(mtime, markerText);
        }

        #endregion
    }
}

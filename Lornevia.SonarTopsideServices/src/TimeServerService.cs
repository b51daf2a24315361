/*
 * Serves the current time over WCF as a Windows file time, taken from the ITimeServer located when
 * the service is built. When no time server was found, or after the service closes, it falls back
 * to the local clock.
 */
namespace Lornevia.SonarTopsideServices
{
    using System;
    using Lornevia.TopsideApiContracts.TimeServer;
    using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
    using Lornevia.WcfUtilities.Intranet;
    using Lornevia.WcfUtilities.Server;

    /// <summary>
    /// WCF Service class that implements the service contract.
    /// </summary>
    [IntranetServiceBehavior]
    public class TimeServerService : ServiceBase, ITimeServerService
    {
        private ITimeServer _timeServer;

        public TimeServerService()
            : base()
        {
            LogMessage("TimeServerService.CTOR");
            _timeServer = LocateService<ITimeServer>();
        }

        protected override void OnServiceClosing()
        {
            LogMessage("TimeServerService.OnServiceClosing");

            _timeServer = null;
        }

        public long GetFileTimeAsLong()
        {
            if (_timeServer == null)
            {
                // Local time is converted to a file time, a count of 100-nanosecond intervals, so
                // callers get the same format either way.
                return DateTime.Now.ToFileTime();
            }

            return _timeServer.GetFileTimeAsLong();
        }
    }
}

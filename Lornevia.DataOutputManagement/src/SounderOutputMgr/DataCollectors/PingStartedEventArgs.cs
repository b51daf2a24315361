using System;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// A channel saw the first data of a new ping time.
    /// </summary>
    public class PingStartedEventArgs : EventArgs
    {
        public PingStartedEventArgs(ulong pingTime)
        {
            PingTime = pingTime;
        }

        public ulong PingTime { get; private set; }
    }
}

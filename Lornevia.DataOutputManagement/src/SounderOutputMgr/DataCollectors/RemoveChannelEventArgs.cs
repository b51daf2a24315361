using System;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// A channel has no subscription left and asks to be removed.
    /// </summary>
    public class RemoveChannelEventArgs : EventArgs
    {
        public RemoveChannelEventArgs(string longChannelId)
        {
            LongChannelID = longChannelId;
        }

        public string LongChannelID { get; private set; }
    }
}

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// An audit output that follows the parameters of single channels as they come and go.
    /// </summary>
    public interface IAuditOutputSubscription
    {
        void OpenSubscriptionChannel(string channelID);
        void CloseSubscriptionChannel(string channelID);
    }
}

/*
 * Specialises EA400Raw by supplying ChannelInfo.RealPartSampleData as the sample data. It also
 * opens and closes the real-part sample subscriptions through PingCollector for the given channel.
 * Both OutputTypeName and FileExtension are set from EnumOutputType.Silas.
 */
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;


namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    class SilasRaw : EA400Raw
    {
        public SilasRaw()
        {
            OutputTypeName = EnumOutputType.Silas.ToString();
            FileExtension = EnumOutputType.Silas.ToString();
        }
        
        protected override byte[] GetSampleData(ChannelInfo channelInfo)
        {
            return channelInfo.RealPartSampleData;
        }
        protected override void OpenSampleSubscriptions(string channelID)
        {
            PingCollector.OpenSampleDataRealPartSubscriptions(channelID);
        }
        protected override void CloseSampleSubscriptions(string channelID)
        {
            PingCollector.CloseSampleDataRealPartSubscriptions(channelID);
        }
    }
}

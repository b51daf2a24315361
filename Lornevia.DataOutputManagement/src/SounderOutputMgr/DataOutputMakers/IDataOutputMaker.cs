using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;
using Lornevia.DataOutputManagement.SounderOutputMgr.Output;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// An output that makes its bytes from the collected pings: the data of one ping, the start
    /// and end of a file, annotations and NMEA telegrams.
    /// </summary>
    public interface IDataOutputMaker
    {
        byte[] MakeOutPutData(PingInfo pingInfo);
        byte[] MakeInitData(string filename);
        byte[] MakeTerminationData(EnumTerminationMode closingMode);
        byte[] MakeAnnotation(string filename, ulong pingTime);
        byte[] MakeNMEA(byte[] NMEAdata, ulong pingTime);
        PingCollector PingCollector { get; set; }
        bool MustWaitForPosition { get; }
        bool MustWaitForHeading { get; }
    }
}

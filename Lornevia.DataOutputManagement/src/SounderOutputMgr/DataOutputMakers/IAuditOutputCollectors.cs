using Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors;

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers
{
    /// <summary>
    /// An audit output that reads the current settings from the audit collector's four
    /// collectors.
    /// </summary>
    public interface IAuditOutputCollectors
    {
        AuditChannelCollector ChannelCollector { get; set; }
        AuditSensorCollector SensorCollector { get; set; }
        AuditTransducerCollector TransducerCollector { get; set; }
        AuditEnvironmentCollector EnvironmentCollector { get; set; }
    }
}

namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// Transmission mode of a transceiver: transmitting or listening only.
    /// </summary>
    public enum EnumTransmissionMode
    {
        ACTIVE = 0,
        PASSIVE = 1
    }
}

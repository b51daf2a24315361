namespace Lornevia.DataOutputManagement.SounderOutputMgr.Output
{
    /// <summary>
    /// The transceiver manager's replay state.
    /// </summary>
    public enum EnumReplay
    {
        OFF = 0,
        ON = 1
    }
}

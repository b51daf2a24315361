namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
    /// <summary>
    /// Pulse form of a transmitted ping: continuous wave or frequency modulated.
    /// </summary>
    public enum EnumPulseForm
    {
        CW = 0,
        FM = 1
    }
}

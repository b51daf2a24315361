namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Licenced configuration of one WBT channel </summary>
    public interface IChannelConfig
    {
        /// <summary> Lowest licenced frequency in kHz </summary>
        double StartFrequencykHz { get; }

        /// <summary> Highest licenced frequency in kHz </summary>
        double StopFrequencykHz { get; }
    }
}

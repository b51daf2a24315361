/*
 * Read-only view of a channel: power limit, arrays of pulse durations and sample intervals,
 * frequency range, transducer details, and mux index. Only UserDefinedChannelName is writable.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms
{
    public interface IChannelInternal
    {
        double MaxTxPower { get; }
        double[] PulseDuration { get; }
        double[] PulseDurationFm { get; }
        double[] SampleInterval { get; }
        double StartFrequency { get; }
        double StopFrequency { get; }
        int HWChannelConfiguration { get; }
        double Frequency { get; }
        int BeamType { get; }
        bool TransducerSupportWideMode { get; }
        string UserDefinedChannelName { get; set; }
        string Transducer { get; }
        string TransducerName { get; }
        bool TransducerWideMode { get; }
        int FrequencyKHz { get; }
        int MuxChannelIndex { get; }
    }
}

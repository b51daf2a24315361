namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWaveFrontData
    {
        // No of channels
        int NumberOfChannels { get; }

        // Number of samples per channel
        int NumberOfSamplesPerChannel { get; }
    
        // Start sample number for all data - normally 0, but may be a different value if it's a sub-set of the full range
        int SampleStartIndex{ get; }

        // 2-dimensional array of samples: {channel_index,sample_index}
        short[,] Samples { get; }
    }
}

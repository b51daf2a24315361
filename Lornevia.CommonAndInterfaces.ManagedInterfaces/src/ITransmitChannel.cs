/*
 * Exposes get-only values of one transmit channel (source level, sample count, pulse length,
 * steering angles, ripple, ramp and blanking flags), so implementers decide how they are supplied.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// A transmit channel of a ping dataset.
    /// </summary>
    public interface ITransmitChannel
    {
        double SourceLevelApplied { get; }
        long SampleCount { get; }
        double PulseLength { get; }
        double RelativeSteeringAngleX { get; }
        double RelativeSteeringAngleY { get; }
        double MinGainPsdRipple { get; }
        bool PulseRampApplied { get; }
        bool Blanked { get; }
    }
}

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Tells new colour-scale limits (upper, lower).
    /// </summary>
    public delegate void NotifyLimitsChanged(double upperLimit, double lowerLimit);

    /// <summary>
    /// The echogram's colour-scale limits for the scattering volume and TS response dialogs;
    /// "LimitsGain" makes the limits follow the 20 log or 40 log colour scale.
    /// </summary>
    public interface IEchogramConfiguration
    {
        double ScatteringVolumeUpperLimit { get; set; }
        double ScatteringVolumeLowerLimit { get; set; }
        bool ScatteringVolumeLimitsGain { get; set; }
        double TsResponseUpperLimit { get; set; }
        double TsResponseLowerLimit { get; set; }
        bool TsResponseLimitsGain { get; set; }
        event NotifyLimitsChanged NotifyScatteringVolumeLimitsChanged;
        event NotifyLimitsChanged NotifyTsResponseLimitsChanged;
    }
}

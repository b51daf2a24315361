/*
 * Defines a measurement region over a range of a channel, plus optional detector-setting
 * extensions. IBaseRegion exposes range, channel ids, and target-strength and integration data
 * together with change events. IBaseRegion2 adds registration of observers that implement
 * NotifyBaseRegionDetectorSettingChanged. IBaseRegionDetectorSetting holds the threshold values.
 * Getters and events come in pairs, so consumers can either pull data or react to notifications.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Collections.Generic;
    using Lornevia.CommonAndInterfaces.InteropInterfaces;

    #region IBaseRegion
    public interface IBaseRegion
    {
        RegionType2 RegionType { get; set; }
        /// <summary>
        /// SetRange sets range and start in one call, while Range and RangeStart can also be set
        /// one at a time.
        /// </summary>
        void SetRange(double range, double rangeStart);
        double Range { get; set; }
        double RangeStart { get; set; }
        string LayerType { get; set; }
        string ChannelId { get; set; }
        string ShortChannelId { get; set; }
        IParameterProviderDN IntegrationControl { get; set; }
        /// <summary>
        /// Takes an unsigned flag and returns a SingleTarget, plus a separate integer result
        /// through the out parameter.
        /// </summary>
        SingleTarget GetMaxTs(uint flag, out int result);
        /// <summary>
        /// Each WBT data getter has a matching change event, so consumers can fetch on demand or
        /// respond when the event fires.
        /// </summary>
        event EventHandler<StructTSDataWBTChangedEventArgs> StructTSDataWBTChanged;
        StructTSDataWBT GetTSDataWBT();
        event EventHandler<StructIntegrationDataWBTChangedEventArgs> StructIntegrationDataWBTChanged;
        event EventHandler<NoiseSpectrumChangedEventArgs> NoiseSpectrumChanged;
        StructIntegrationDataWBT GetIntegrationDataWBT();
        IDepthLayer DepthLayer { get; set; }
        int NumberOfTargets { get; }
        List<IParameterDN> GetDisplayParameters();
        /// <summary>
        /// CurrentBiomass can be set, while CurrentSv is read-only.
        /// </summary>
        double CurrentBiomass { get; set; }
        double CurrentSv { get; }
        bool CalibrationLayer { get; set; }
        event EventHandler RangeHistoryChanged;
        event EventHandler BiomassUpdated;
        event EventHandler DetectorSettingUpdated;
    }
    #endregion

    #region IBaseRegion2
    public interface IBaseRegion2 : IBaseRegion
    {
        void AddBaseRegionDetectorSettingObserver(IBaseRegionDetectorSettingObserver observer);
        void DeleteBaseRegionDetectorSettingObserver(IBaseRegionDetectorSettingObserver observer);
    }
    #endregion

    #region IBaseRegionDetectorSetting
    /// <summary>
    /// Detector thresholds are plain doubles, and the interface itself imposes no ordering between
    /// the minimum and maximum echo lengths.
    /// </summary>
    public interface IBaseRegionDetectorSetting
    {
        double MinTsValue { get; set; }
        double MinEchoLength { get; set; }
        double MaxEchoLength { get; set; }
        double MaxGainCompensation { get; set; }
        double MaxCwPhaseDeviation { get; set; }
        double MaxSweepPhaseDeviation { get; set; }
        double MinEchoSpacing { get; set; }
        double RangeBeforeTarget { get; set; }
        double RangeAfterTarget { get; set; }
    }
    #endregion

    #region IBaseRegionDetectorSettingObserver
    public interface IBaseRegionDetectorSettingObserver
    {
        void NotifyBaseRegionDetectorSettingChanged();
    }
    #endregion
}

/*
 * Names the fields of a configuration telegram by position, starting at 0 for time; NoOfMessages
 * is 18, the count of entries before it.
 */
namespace Lornevia.EquipmentManagement
  {
  public enum ConfigurationTelegram : int
    {
    time = 0,
    date,
    DepthUnit,
    TemperatureUnit,
    ReceiverDetectionThreshold,
    MaxVesselSpeed,
    Filter,
    ucVersionNumber,
    dspVersionNumber,
    CalibrationInitiate,
    FindSensorSequenceInitiate,
    AGC,
    ManualGain,
    MultiPathFilter,
    WaterType,
    InterferenceFilter,
    InterferenceFilterLevel,
    NMEAString,
    NoOfMessages
    }
  }

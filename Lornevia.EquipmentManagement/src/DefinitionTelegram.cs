/*
 * Indexes the fields of a definition telegram: sensor number and update rate, then blocks of ten
 * measurement types, ten channels and ten offsets, then the NMEA string; NoOfMessages is 33.
 */
namespace Lornevia.EquipmentManagement
  {
  public enum DefinitionTelegram
    {
    SensorNumber,
    DataUpdateRate,
    /// <summary>
    /// Positions follow declaration order, so type N sits at N+1, channel N at N+11 and offset N at
    /// N+21; for example, Measurement3Channel is 14.
    /// </summary>
    Measurement1Type,
    Measurement2Type,
    Measurement3Type,
    Measurement4Type,
    Measurement5Type,
    Measurement6Type,
    Measurement7Type,
    Measurement8Type,
    Measurement9Type,
    Measurement10Type,
    Measurement1Channel,
    Measurement2Channel,
    Measurement3Channel,
    Measurement4Channel,
    Measurement5Channel,
    Measurement6Channel,
    Measurement7Channel,
    Measurement8Channel,
    Measurement9Channel,
    Measurement10Channel,
    Measurement1Offset,
    Measurement2Offset,
    Measurement3Offset,
    Measurement4Offset,
    Measurement5Offset,
    Measurement6Offset,
    Measurement7Offset,
    Measurement8Offset,
    Measurement9Offset,
    Measurement10Offset,
    NMEAString,
    NoOfMessages
    }
  }

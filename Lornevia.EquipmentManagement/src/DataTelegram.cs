/*
 * Indexes the fields of a data telegram from 0, so NoOfMessages equals 17, the field count.
 */
namespace Lornevia.EquipmentManagement
  {
  public enum DataTelegram : int
    {
    Time = 0,
    Date,
    SensorType,
    Unit,
    SensorNo,
    MeasurementNo,
    Channel,
    SensorValue,
    RateValue,
    Quality,
    Interference,
    SignalLevel,
    NoiseLevel,
    Gain,
    Cable,
    Error,
    NMEAString,
    NoOfMessages
    }
  }

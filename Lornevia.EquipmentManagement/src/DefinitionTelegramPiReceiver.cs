/*
 * Same layout as the general definition telegram but with six measurements per block, so type N is
 * N+1, channel N is N+7, offset N is N+13, and NoOfMessages is 21.
 */
namespace Lornevia.EquipmentManagement
  {
  public enum DefinitionTelegramPiReceiver
    {
    SensorNumber,
    DataUpdateRate,
    Measurement1Type,
    Measurement2Type,
    Measurement3Type,
    Measurement4Type,
    Measurement5Type,
    Measurement6Type,
    Measurement1Channel,
    Measurement2Channel,
    Measurement3Channel,
    Measurement4Channel,
    Measurement5Channel,
    Measurement6Channel,
    Measurement1Offset,
    Measurement2Offset,
    Measurement3Offset,
    Measurement4Offset,
    Measurement5Offset,
    Measurement6Offset,
    NMEAString,
    NoOfMessages
    }
  }

/*
 * Contract for a fishing-gear manager that is also a sensor-notify target: it looks up sensors by
 * connection ID, builds sensors from object-array datagrams, exposes them in a key-sorted
 * dictionary and hands out its library data.
 */
using Lornevia.CommonAndInterfaces.Interop.NotifySensor;
using System.Collections.Generic;

namespace Lornevia.EquipmentManagement
  {
  public interface IFishingGearMgr : ISensorNotify
    {
    Sensor getConnectionSensor(string connectionID);

    void newMakeSensor(object[] sensorDatagram, string connectionSensorValueIDs , double manualInputRangeValue);

    void InitNewSensorDefinitions();
    void EndNewSensorDefinitions();

    string FishingGearType
      {
      get;
      }

    SortedDictionary<string, Sensor> SensorDictionarySorted
      {
      get;
      }

    void makeGearSensor(object[] sensorDatagram);

    ILibraryData getLibraryDataInterface();

    }
  }

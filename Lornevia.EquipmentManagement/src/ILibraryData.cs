/*
 * Contract for sensor library data: per-sensor library entries, limits shared by all sensors, and
 * one read-write object per measured quantity, from sensor value through error, offset, channel,
 * rate and state time.
 */
using System.Collections.Generic;

namespace Lornevia.EquipmentManagement
  {
  public interface ILibraryData
    {

    /// <summary>
    /// The unique sensor library unit is the sensor name as defined in Xml-Library definition file 
    /// FishingGearlib.xml, EventLib.xml or xxxx.xml
    /// </summary>
    Dictionary<string, ISensorLibraryData> librarySensorDictionary
      {
      get;
      }

    ISensorLibraryCommon iSensorLibraryCommon
      {
      get;
      }

    SensorValue sensorValue
      {
      get;
      set;
      }

    Quality quality
      {
      get;
      set;
      }

    Interference interference
      {
      get;
      set;
      }

    SignalLevel signalLevel
      {
      get;
      set;
      }

    NoiseLevel noiseLevel
      {
      get;
      set;
      }

    Gain gain
      {
      get;
      set;
      }

    Cable cable
      {
      get;
      set;
      }

    Error error
      {
      get;
      set;
      }

    Offset offset
      {
      get;
      set;
      }

    Channel channel
      {
      get;
      set;
      }

    RateValue rateValue
      {
      get;
      set;
      }

    StateTimeMinutes stateTimeMinutes
      {
      get;
      set;
      }

    /// <summary>
    /// Returns true or false for whether the data passes the implementation's own check; the
    /// contract fixes nothing more.
    /// </summary>
    bool checkLibraryDataOK();
    }
  }

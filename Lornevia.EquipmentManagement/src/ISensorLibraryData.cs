namespace Lornevia.EquipmentManagement
  {
  public interface ISensorLibraryData
    {
    #region properties

    string SensorNameUser
      {
      get;
      set;
      }
    string SensorName
      {
      get;
      set;
      }

    string Subscription
      {
      get;
      set;
      }
    string LabelId
      {
      get;
      set;
      }
    /// <summary>
    /// The per-value arrays below are read side by side, so they share one index for each sensor
    /// value.
    /// </summary>
    string[] SensorTypes
      {
      get;
      }
    //measurementnummer has to correspond to enums as defined in Hardware configuration!! typical enums used are EventPI, EventNet, FG msg ids TypePI... TypeScanmar. etc.
    string SensorTypeDerived
      {
      get;
      }

    //default definition of the sensor types. 
    string[] SensorGroupType
      {
      get;
      }


    string[] SensorValueNameUser
      {
      get;
      set;
      }
    string[] SensorValueName
      {
      get;
      set;
      }
    string[] MaxRange
      {
      get;
      }
    /// <summary>
    /// Each entry must match the measurement enums of the hardware configuration.
    /// </summary>
    int[] MeasurementNumber
      {
      get;
      }
    string[] MeasurementUnit
      {
      get;
      }
    string[] MeasurementType
      {
      get;
      }


    string[] Formula
      {
      get;
      }
    /// <summary>
    /// The only per-value array that can be set, so calibration can change at run time.
    /// </summary>
    int[] Calibration
      {
      get;
      set;
      }

    #endregion
    }
  }

/*
 * Limits shared across library sensors; MaxSensorValues is read-only, while the sensor, queue and
 * memory limits can be set.
 */
namespace Lornevia.EquipmentManagement
  {
  public interface ISensorLibraryCommon
    {
    #region properties
    int MaxSensors
      {
      get;
      set;
      }
    int MaxSensorValues
      {
      get;
      }
    int MaxQueueSize
      {
      get;
      set;
      }
    int MinAvailableMemoryLimitMb
      {
      get;
      set;
      }
    #endregion
    }
  }

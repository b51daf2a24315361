namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Simulation handler
  /// </summary>
  public interface INtr_TEST
  {
    #region databags provided by Ntr Unit

    /// <summary>
    /// Information about how many times the transceiver has transmitted since last system restart
    /// NtrTransmit
    /// </summary>
    int NtrTransmit { set; }

    /// <summary>
    /// NtrStatus
    /// </summary>
    string NtrStatus { set; }

    /// <summary>
    /// Collects info regarding transceiver temperature
    /// BoardTemperature
    /// </summary>
    float[] TruTemperature { set; }
    /// <summary>
    /// Collects info regarding transceiver temperature
    /// BoardTemperature
    /// </summary>
    float[] TruTemperature2 { set; }

    /// <summary>
    /// A combined info Class that collects info about tru bite statistics
    /// 3V2 input to Module (measured at 3V2 input to board)
    /// Result for each module
    /// </summary>
    float[] TruInput3V3 { set; }

    /// <summary>
    /// 1V2 input to Module (measured at 1V2 input to board)
    /// Result for each module
    /// </summary>
    float[] TruInput1V2 { set; }

    /// <summary>
    /// 2V5 input to Module (measured at 2V5 input to board)
    /// Result for each module
    /// </summary>
    float[] TruInput2V5 { set; }

    /// <summary>
    /// 5.0 V input to Module (measured at 5.0 V input to board)
    /// Result for each module
    /// </summary>
    float[] TruInput5V { set; }

    /// <summary>
    /// 6V input to Module (measured at 6V input to board)
    /// Result for each module
    /// </summary>
    float[] TruInput6V { set; }

    /// <summary>
    /// 12V input to Module (measured at 12V input to board)
    /// Result for each module
    /// </summary>
    float[] TruInput12V { set; }

    /// <summary>
    /// BoardHumidity
    /// </summary>
    float[] TruHumidity { set; }

    /// <summary>
    /// HighVoltage
    /// </summary>
    float[] TruHighVoltage { set; }

    /// <summary>
    /// From function 'UpdateBitdata3' in 'EKTruAdministrator_V5'
    /// ADPpower4
    /// </summary>
    float[] TruHighVoltage2 { set; }

    /// <summary>
    /// Will just provide a Boardversioninfo for first element in list
    /// SWBoardId 11
    /// </summary>
    string[] TruBoardVersion { set; }

    /// <summary>
    /// Return list of disconnected boards from BITE status. 
    /// (Removed those that was known disconnected during configuration load)
    /// </summary>
    int[] DisconnectedBoards { set; }

    /// <summary>
    /// Return list of disconnected elements from BITE status. 
    /// (Removed those that was known disconnected during configuration load)
    /// </summary>
    int[] DisconnectedElements { set; }

    #endregion
  }
}

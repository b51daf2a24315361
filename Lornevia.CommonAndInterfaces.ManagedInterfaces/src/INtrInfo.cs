namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// This interface contains all information related to the ntr subsystem
  /// Provided by NTR unit 
  /// </summary>
  public interface INtrInfo
  {
    #region databags provided by Ntr Unit

    /// <summary>
    /// Information about how many times the transceiver has transmitted since last system restart
    /// NtrTransmit
    /// </summary>
    IParamValue<int> NtrTransmit { get; }

    /// <summary>
    /// NtrStatus
    /// </summary>
    IParamValue<string> NtrStatus { get; }
 
    /// <summary>
    /// Collects info regarding transceiver temperature
    /// BoardTemperature
    /// </summary>
    IParamValue<float[]> TruTemperature { get; }
 
    /// <summary>
    /// Collects info regarding transceiver temperature
    /// BoardTemperature
    /// </summary>
    IParamValue<float[]> TruTemperature2 { get; }

    /// <summary>
    /// A combined info Class that collects info about tru bite statistics
    /// 3V2 input to Module (measured at 3V2 input to board)
    /// Result for each module
    /// </summary>
    IParamValue<float[]> TruInput3V3 { get; }

    /// <summary>
    /// 1V2 input to Module (measured at 1V2 input to board)
    /// Result for each module
    /// </summary>
    IParamValue<float[]> TruInput1V2 { get; }

    /// <summary>
    /// 2V5 input to Module (measured at 2V5 input to board)
    /// Result for each module
    /// </summary>
    IParamValue<float[]> TruInput2V5 { get; }

    /// <summary>
    /// 5.0 V input to Module (measured at 5.0 V input to board)
    /// Result for each module
    /// </summary>
    IParamValue<float[]> TruInput5V { get; }

    /// <summary>
    /// 6V input to Module (measured at 6V input to board)
    /// Result for each module
    /// </summary>
    IParamValue<float[]> TruInput6V { get; }

    /// <summary>
    /// 12V input to Module (measured at 12V input to board)
    /// Result for each module
    /// </summary>
    IParamValue<float[]> TruInput12V { get; }

    /// <summary>
    /// BoardHumidity
    /// </summary>
    IParamValue<float[]> TruHumidity { get; }

    /// <summary>
    /// HighVoltage
    /// </summary>
    IParamValue<float[]> TruHighVoltage { get; }

    /// <summary>
    /// From function 'UpdateBitdata3' in 'EKTruAdministrator_V5'
    /// ADPpower4
    /// </summary>
    IParamValue<float[]> TruHighVoltage2 { get; }

    /// <summary>
    /// Will just provide a Boardversioninfo for first element in list
    /// SWBoardId 11
    /// </summary>
    IParamValue<string[]> TruBoardVersion { get; }

    /// <summary>
    /// Return list of disconnected boards from BITE status. 
    /// (Removed those that was known disconnected during configuration load)
    /// </summary>
    IParamValue<int[]> DisconnectedBoards { get; }

    /// <summary>
    /// Return list of disconnected elements from BITE status. 
    /// (Removed those that was known disconnected during configuration load)
    /// </summary>
    IParamValue<int[]> DisconnectedElements { get; }

    /// <summary>
    /// Return list of physical connected boards (known during configuration load)
    /// </summary>
    IParamValue<int[]> ActiveBoards { get; }
    #endregion

    #region singles bags provided by Ntr Unit
    /// <summary>
    /// Provide physical hardware ID connected to the TransceiverUnit
    /// </summary>
    TransducerInformation TransducerInfo { get; }

    /// <summary>
    /// Will give SoftwareVersion for channel 1 
    /// </summary>
    string TransceiverSoftwareVersion { get; }
    #endregion
  }
}

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Implemented by NTR unit. Contains all functions/parameters related to control the NTR subsystem 
  /// Pulse configuration parameters
  /// </summary>
  public interface INtrControl
  {
    /// <summary>
    /// Update ping configuration. Called whenever ping config is changed in PhysicalLayer
    /// </summary>
    /// <param name="config">New config</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifyConfigChanged(ITransmissionConfig config);

    /// <summary>
    /// SoundSpeed we are operating with
    /// </summary>
    /// <param name="soundSpeed">New soundspeed</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifySoundSpeedChanged(float soundSpeed);

    /// <summary>
    /// Ping mode (FM/CW)
    /// </summary>
    /// <param name="mode">New TransmissionMode</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifyTransmissionModeChanged(TransmissionMode mode);


    /// <summary>
    /// Ping sector partitioning. 
    /// </summary>
    /// <param name="config">New Ping sector config</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifyPingSectorChanged(ITransmissionConfig config);

    /// <summary>
    /// Ping amplitude change
    /// </summary>
    /// <param name="config">New Ping amplitude config</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifyPingAmplitudeChanged(ITransmissionConfig config);


    /// <summary>
    /// Ping beam width change
    /// </summary>
    /// <param name="config">config containing new Ping Beamwidth</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifyPingBeamWidthChanged(ITransmissionConfig config);
    /// <summary>
    /// Ping focus change
    /// </summary>
    /// <param name="config">config containing new Ping FOcus</param>
    /// <returns>True if success otherwise False</returns>
    bool NotifyPingFocusChanged(ITransmissionConfig config);


    /// <summary>
    /// Provide NTR with 3x3 float matrix to map Array to Vessel coordinates
    /// </summary>
    /// <param name="theMatrix">the transformation matrix</param>
    /// <returns>True if success otherwise False</returns>
    bool SetArrayToVesselMatrix(float[] theMatrix);

    /// <summary>
    /// Provide NTR with a mapping between WeightSets and Modules
    /// </summary>
    /// <param name="theWeightSets">Weightsets objects with id/data</param>
    /// <param name="wsMapping">[i] -> WS_ID</param>
    /// <returns>True if success otherwise False</returns>
    bool SetWeightsets(WSet[] theWeightSets, int[] wsMapping);

    /// <summary>
    /// Notify line length, how many samples we request from the BF-System
    /// </summary>
    /// <param name="theSamplesRequested">Number of requested samples</param>
    /// <returns>True if success otherwise False</returns>
    bool PrepareNextPing(int theSamplesRequested);

    /// <summary>
    /// Serialize all settings to NTR.
    /// </summary>
    /// <param name="theImmediateFlag"></param>
    /// <returns>True if success otherwise False</returns>
    bool Transmit(bool theImmediateFlag);

    /// <summary>
    /// Aborting ongoing transmission
    /// </summary>
    /// <returns>True if success otherwise False</returns>
    bool Abort();


    /// <summary>
    /// Trigger reset sequence to NTR SW.
    /// </summary>
    /// <returns>True if success otherwise False</returns>
    bool Reset();

    /// <summary>
    /// Get the disabled boards
    /// </summary>
    /// <returns>Array of disabled boardnumbers</returns>
    int[] GetDisabledBoards();

    /// <summary>
    /// Get the disabled modules on a board
    /// </summary>
    /// <param name="boardNo">board no</param>
    /// <returns>Array of disabled modulenumbers</returns>
    int[] GetDisabledModules(int boardNo);

    /// <summary>
    /// Get the disabled Elements
    /// </summary>
    /// <returns>Array of disabled elements</returns>
    int[] GetDisabledElements();

    /// <summary>
    /// Request disable or enable a board
    /// </summary>
    /// <param name="boardNo">BoardNo</param>
    /// <param name="disabled">action</param>
    /// <param name="callback">callback interface to notify client</param>
    /// <returns>True if success otherwise False</returns>
    bool DisableBoard(int boardNo, bool disabled, IBiteStateCallback callback);

    /// <summary>
    /// Request disable or enable an element
    /// </summary>
    /// <param name="elementNo">ElementNo disabled on board</param>
    /// <param name="disable">action</param>
    /// <param name="permanent">Permanently disable/enable element</param>
    /// <param name="callback">callback interface to notify client</param>
    /// <returns>True if success otherwise False</returns>
    bool DisableElement(int elementNo, bool disable, bool permanent, IBiteStateCallback callback);

    /// <summary>
    /// Request disable or enable a module
    /// </summary>
    /// <param name="boardNo">BoardNo</param>
    /// <param name="moduleNo">ModuleNo</param>
    /// <param name="disable">action</param>
    /// <param name="callback">callback interface to notify client</param>
    /// <returns>True if success otherwise False</returns>
    bool DisableModule(int boardNo, int moduleNo, bool disable, IBiteStateCallback callback);
    
    /// <summary>
    /// Disable and enable Element
    /// </summary>
    /// <param name="enableNo"></param>
    /// <param name="disableNo"></param>
    /// <param name="permanent"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    bool SwitchElements(int enableNo, int disableNo, bool permanent, IBiteStateCallback callback);

    /// <summary>
    /// Pushes the BITE settings to the transceiver; returns false when they are not applied.
    /// </summary>
    bool SetBiteConfig(NtrBiteConfig config);
  }
}

using System.Collections.Generic;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// Design Priciple from StartupRunProxy design. 
  /// OnOff server Implementing this interface 
  /// </summary>
  public interface IOnOffAdapter : IOnOffOperation
  {
    /// <summary>
    /// Trigger upon server changes OnOffServer States
    /// </summary>
    event OnOffStateDataEventHandler OnOnOffStateObjectData;

    /// <summary>
    /// Trigger upon server changes BeamformerInfo
    /// </summary>
    event OnBeamformerInfoDataEventHandler OnBeamformerInfoData;

    /// <summary>
    /// Trigger upon server changes TruId
    /// </summary>
    event OnIdChangedEventHandler OnIdChanged;

    // If we want to notify any messages from Adapter up to viewmodels or lower to startuprundll:
    // this is done by onDebug and onError functions
    /// <summary>
    /// Debug messages from OnOff service to OnOff Clients (Like MainWindow)
    /// </summary>
    event OnDebugMessageEventHandler OnDebugMessage;

    /// <summary>
    /// Error messages from OnOff service to OnOff Clients (Like MainWindow
    /// </summary>
    event OnErrorMessageEventHandler OnErrorMessage;

    /// <summary>
    /// Status group definition as part from OnOffState stance in Control room
    /// </summary>
    event OnStateLampsDefinition OnLampGroupDefinition;

    /// <summary>
    /// Transvcieve status information
    /// </summary>
    /// <param name="onOffStateDataEventArgs">Messageclass with state and actions required</param>
    void FireOnOnOffData(TruState onOffStateDataEventArgs);

    /// <summary>
    /// Running status information
    /// </summary>
    /// <param name="beamformerInfo">Beamformer details</param>
    void FireOnBeamformerInfoData(IBeamformerInfo beamformerInfo);

    /// <summary>
    /// Provide an up to date TRUId from TransceiverUnitName
    /// </summary>
    /// <param name="truId">TruId</param>
    void FireOnIdChanged(ITruId truId);

    /// <summary>
    /// Debug message to OnOff client monitor
    /// </summary>
    /// <param name="message">message string</param>
    void FireOnDebugMessage(string message);

    /// <summary>
    /// Error message to OnOff client monitor
    /// </summary>
    /// <param name="message">message string</param>
    void FireOnErrorMessage(string message);

    /// <summary>
    /// Defines the status group lamp appearance in control room main stance
    /// </summary>
    /// <param name="stateLampsDefinitions">Define lamp group names and order from server curretnly active</param>
    void FireOnStateLampsDefinition(List<ILampGroupDefinition> stateLampsDefinitions);
  }
}

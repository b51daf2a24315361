namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Managed view of own-ship data: ping info, transducers, environment and sensor events.
  /// </summary>
  public interface IOwnShipManagerM
  {
    // Ping info. Used to configure the beam
    SPingInfo PingInfo { get; }

    #region ITransducer

    ITransducer DefaultTowedBodyTransducer { get; }

    IEnvironmentCalculationsDn DefaultEnvironmentCalculation { get; }

    /// <summary>
    /// List all transducers associated.
    /// </summary>
    List<ITransducer> Transducers { get; }

    /// <summary>
    /// List all type supported IComponentRunControl derived IEnvironmentCalculationsDn object 
    /// </summary>
    List<IComponentRunControl> Environments { get; }

    /// <summary>
    /// Installs the transducer in own ship (and saves the installation when save is set).
    /// </summary>
    void AddTransducer(ITransducer2 transducer, bool save);

    #endregion ITransducer

    /// <summary>
    /// Is vessel distance distribution enabled ?
    /// </summary>
    bool VesselDistanceEnabled();

    /// <summary>
    /// Cable counter distribution
    /// </summary>
    double Distance { get; set; }

    /// <summary>
    /// Update with waterlevel update
    /// </summary>
    event EventHandler<DepthEventArgs> WaterLevelUpdateEvent;

    /// <summary>
    /// Update with cable length
    /// </summary>
    event EventHandler<LengthEventArgs> CableCounterCableLengthUpdateEvent;

    /// <summary>
    /// Update with cable installation
    /// </summary>
    event EventHandler<TransformationEventArgs> CableCounterCableInstallationUpdateEvent;

    /// <summary>
    /// Update with roll,pitch, heave
    /// </summary>
    event EventHandler<MotionDataEventArgs> MotionDataEvent;

    /// <summary>
    /// Update with position
    /// </summary>
    event EventHandler<PositionUpdateEventArgs> NavigationPositionUpdateEvent;

    /// <summary>
    /// Update with depth
    /// </summary>
    event EventHandler<DepthEventArgs> NavigationDepthUpdateEvent;

    /// <summary>
    /// Update with speed
    /// </summary>
    event Action<SpeedValueWithTimeStamp> NavigationSpeedUpdateEvent;

    /// <summary>
    /// Update with course
    /// </summary>
    event Action<CourseValueWithTimeStamp> NavigationCourseUpdateEvent;

    /// <summary>
    /// Transducer installation update
    /// </summary>
    event EventHandler<TransformationEventArgs> TransducerInstallationUpdateEvent;

    /// <summary>
    /// Raised when Array2VesselMatrix changes, so subscribers should read the matrix again.
    /// </summary>
    event EventHandler Array2VesselMatrixChanged;

    /// <summary>
    /// 4x4 Matrix with alinment between components, Translation and Rotation  
    /// Vessel -> Array coordinates system
    /// </summary>
    IMatrix Array2VesselMatrix { get; }

    /// <summary>
    /// Antenna heading abord in deg, and pitch : for ADUs (User selectable ADU1, ADU2 or other mechanism). 0.0 otherwise
    /// </summary>
    double AntennaHeading { get; }

    /// <summary>
    /// Pitch of the antenna in degrees; 0.0 when no ADU mechanism is present, the same as
    /// AntennaHeading.
    /// </summary>
    double AntennaPitch { get; }

    /// <summary>
    /// Position is valid
    /// </summary>
    bool IsPositionValid();

    /// <summary>
    /// Heading is valid
    /// </summary>
    /// <returns></returns>
    bool IsHeadingValid();
  }
}

using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
  /// <summary>
  /// COM visible and IUnknown based, so members must not be reordered, because the vtable order
  /// follows declaration order.
  /// </summary>
  [ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IOwnShipManager
  {
    /// <summary>
    /// Return SPingInfo base on current true vessel position
    /// AlogngShipPosition/Heading etc..
    /// </summary>
    string PingInfoAsString { get; }
    /// <summary>
    /// The struct is passed by ref so that native callers receive it filled in.
    /// </summary>
    void GetPingInfo(ref SPingInfo pinginfo);
    /// <summary>
    /// Fetch the current active IEnvironmentCalculationsDn for the session. 
    /// Currently has no impact by config replay, and no support for later..
    /// </summary>
    /// <returns></returns>     
    IEnvironmentCalculationsDn GetIEnvironmentCalculationsDn();
    /// <summary>
    /// Both transducer getters return run-control objects, not transducer types.
    /// </summary>
    IComponentRunControl GetTowedBodyTransducer();
    IComponentRunControl GetFirstTransducer();

    /// <summary>
    /// Fetch actual vessel speed
    /// </summary>
    /// <param name="theSpeedAlong">Forward m/s. Use this for main speed representation if no 2D sensors are available</param>
    /// <param name="theSpeedAthwart">Sideway speed m/s. only present if 2D sensor like dual ADU systems.</param>
    /// <param name="theVerticalSpeed">Up/Down speed m/s normally from Heave. Used for CableCounters only.</param>
    void GetSpeed(out double theSpeedAlong, out double theSpeedAthwart, out double theVerticalSpeed);

    /// <summary>
    /// Replaces the ping info that PingInfoAsString and GetPingInfo report.
    /// </summary>
    void SetPingInfo(SPingInfo pingInfo);

    IPhysicalConfigurationPublisherU GetPhysicalConfigPublisher();
  }
}

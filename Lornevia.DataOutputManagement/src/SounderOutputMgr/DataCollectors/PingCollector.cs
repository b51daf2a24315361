/*
 * Keeps track of sounder channels and pings for data output. The constructor subscribes to the
 * transceiver channel list on the parameter server. Each non-empty list renumbers the channels,
 * removes collectors for channels that have gone, and on the first such list subscribes to
 * own-ship values. The Open* calls create a ChannelCollector for a channel when first needed.
 * Channel ping-start events add PingInfo entries to a buffer sorted by ping time, and latitude and
 * heading updates mark those entries ready. SendPingInfoToOutput later writes the ready entries to
 * an output. Every access to the ping buffer locks on the buffer itself.
 */
namespace Lornevia.DataOutputManagement.SounderOutputMgr.DataCollectors
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using Lornevia.CommonAndInterfaces.InteropInterfaces;
  using Lornevia.CommonAndInterfaces.Interop.EKDefinitions;
  using Lornevia.CommonAndInterfaces.ManagedInterfaces;
  using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
  using Lornevia.CommonAndInterfaces.Utility;
  using Lornevia.CommonAndInterfaces.Utility.Logging;
  using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
  using Lornevia.DataOutputManagement.SounderOutputMgr.DataOutputMakers;
  using Lornevia.DataOutputManagement.SounderOutputMgr.OutputBaseClasses;
  using Lornevia.CommonAndInterfaces.Interop.ParameterText;
  using Lornevia.TopsideApiInterfaces.OwnShip;
  using Lornevia.TopsideApiInterfaces.SubBottom;

  public class PingCollector
  {
    /// <summary>
    /// Holds the own-ship parameter subscriptions; it is non-null only after InitializeParameters
    /// has built it, and TerminateParameters sets it back to null.
    /// </summary>
    private ParameterProxySet _parameterSet;
    /// <summary>
    /// The ping most recently added by StartNewPing; it stays null until the first ping starts and
    /// is used by SendPingInfoToOutput when the output maker waits for neither position nor
    /// heading.
    /// </summary>
    public PingInfo CurrentPingInfo;
    /// <summary>
    /// Prefix passed to Subscribe for both the channel-list set and the own-ship set.
    /// </summary>
    private const string ServerApplicationPrefix = "Local";
    private readonly ServiceLocator _serviceLocator;
    /// <summary>
    /// Passed as the level argument to every ShowDebugMessage call in this class.
    /// </summary>
    public int Debug = 0;
    private readonly Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManager _ownShipManager;
    /// <summary>
    /// Ping buffer keyed by ping time, so entries enumerate oldest first; the list object is also
    /// the lock shared by the event handlers, the clear methods, StartNewPing and
    /// SendPingInfoToOutput.
    /// </summary>
    private readonly SortedList<ulong, PingInfo> _pingInfoList = new SortedList<ulong, PingInfo>();

    /// <summary>
    /// Holds at most one collector per channel id: CreateNewChannel checks for an existing id
    /// before adding, and RemoveChannel takes collectors out.
    /// </summary>
    public List<ChannelCollector> ChannelCollectorList = new List<ChannelCollector>();
    /// <summary>
    /// Set only in the constructor when an ISubBottomProcessingMgr service is found; it decides
    /// whether the Ss open/close calls use the processing-chain subscriptions.
    /// </summary>
    private bool _useSubBottomProcessing;

    #region PingInfo and metadata

    ///<summary>
    /// Sound velocity
    ///</summary>
    public DoubleParameterProxy SoundVelocityDoubleParameterProxy = new DoubleParameterProxy();

    ///<summary>
    /// Temperature
    ///</summary>
    public DoubleParameterProxy TemperatureDoubleParameterProxy = new DoubleParameterProxy();

    ///<summary>
    /// Latitude 
    ///</summary>
    public DoubleParameterProxy LatitudeDoubleParameterProxy = new DoubleParameterProxy();

    ///<summary>
    /// Heading 
    ///</summary>
    public DoubleParameterProxy HeadingDoubleParameterProxy = new DoubleParameterProxy();

    ///<summary>
    /// Vessel distance
    ///</summary>
    public DoubleParameterProxy VesselDistanceDoubleParameterProxy = new DoubleParameterProxy();

    /// <summary>
    /// Counts distinct ping times seen by StartNewPing; ClearAllPingInfo does not reset it.
    /// </summary>
    private int _pingNumber;
    /// <summary>
    /// Once the buffer holds more than this many pings, the latitude and heading handlers verify
    /// every entry whatever its time, and SendPingInfoToOutput flushes the whole buffer.
    /// </summary>
    private const int MaxNrPingsInBuffer = 100;
    #endregion

    #region All channels metadata
    /// <summary>
    /// These six offsets stay 0 until UpdateSensorInfo finds a configured sensor whose name matches
    /// the current position or motion sensor.
    /// </summary>
    public double GPSOffsetY;
    public double GPSOffsetX;
    public double GPSOffsetZ;
    public double MotionOffsetY;
    public double MotionOffsetX;
    public double MotionOffsetZ;
    #endregion

    #region Notify when ping is ready

    ///<summary>
    /// Notify when ping is ready
    ///</summary>
    public event EventHandler PingFinished;
    /// <summary>
    /// The null-conditional call makes raising the event with no subscribers a no-op.
    /// </summary>
    private void InvokePingFinished() => PingFinished?.Invoke(this, EventArgs.Empty);

    #endregion

    #region Notify when channels are ready

    ///<summary>
    /// Notify when channels are ready
    ///</summary>
    public event EventHandler ChannelsReady;
    private void InvokeChannelsReady() => ChannelsReady?.Invoke(this, EventArgs.Empty);

    #endregion

    #region ChannelParameter

    /// <summary>
    /// Proxy for the transceiver channel list; ChannelParameterValueChangeEvent casts its value to
    /// a string array.
    /// </summary>
    private readonly ParameterProxy _channelParameter = new ParameterProxy();
    /// <summary>
    /// Maps each channel id to its 1-based position in the latest list; CreateNewChannel treats ids
    /// that are missing from it as inactive.
    /// </summary>
    public Dictionary<string, int> ListOfChannelsWithGlobalNumber = new Dictionary<string, int>();
    /// <summary>
    /// The last non-null channel list received, kept so the next list can be compared against it to
    /// find removed channels.
    /// </summary>
    public string[] ListOfChannelStrings;

    #endregion

    // CONSTRUCTOR
    public PingCollector(Lornevia.CommonAndInterfaces.Utility.ServiceLocator serviceLocator)
    {
      _serviceLocator = serviceLocator;
      // The service is located by the IOwnShipManagerM type and then cast to IOwnShipManager, so
      // the result is null unless the located object implements both.
      _ownShipManager = _serviceLocator.LocateService(typeof (Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManagerM)) as Lornevia.CommonAndInterfaces.ManagedInterfaces.IOwnShipManager;
      if (_ownShipManager == null)
      {
        // Returning here skips the channel-list subscription, so no channel numbers ever arrive
        // and every later CreateNewChannel call returns false.
        OutputBaseClasses.BaseCollector.ShowExceptionMessage(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, null);
        return;
      }
      
      // Only the presence of the service is used; the instance itself is not kept.
      var subBottomProcessingMgr = _serviceLocator.LocateService(typeof(ISubBottomProcessingMgr)) as ISubBottomProcessingMgr;
      if (subBottomProcessingMgr != null)
      {
        _useSubBottomProcessing = true;
      }
      
      OpenListOfChannelsSubscription();
    }

    #region ListOfChannels
    private ParameterProxySet _channelsParameterSet;
    
    private void OpenListOfChannelsSubscription()
    {
      // Guard so that a second call does not subscribe twice while a set is still open.
      if (_channelsParameterSet != null) return;
      if (_serviceLocator == null) return;

      _channelsParameterSet = new ParameterProxySet(_serviceLocator.LocateService(typeof (IParameterServerDN)));
      // The channel list is read from the path TransceiverMgr/Channels, built from the EKText
      // constants.
      _channelsParameterSet.Add(_channelParameter.Initialize(EKText.TransceiverMgrString + "/" + EKText.ChannelsString));

      _channelsParameterSet.Subscribe(ServerApplicationPrefix);

      _channelParameter.ValueChangeEvent += ChannelParameterValueChangeEvent;

      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
    }
    
    private void CloseListOfChannelsSubscription()
    {
      if (_channelsParameterSet == null) return;

      // The handler is detached before unsubscribing and terminating, so no channel-list change is
      // handled while the set is being torn down.
      _channelParameter.ValueChangeEvent -= ChannelParameterValueChangeEvent;

      _channelsParameterSet.Unsubscribe();
      _channelsParameterSet.Terminate();
      _channelsParameterSet = null;

      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
    }
    
    private void ChannelParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      // A null value is ignored, so the previous list, numbering and collectors stay as they were.
      if (args.parameterValue == null) return;

      var newListOfChannelStrings = (string[])args.parameterValue;

      // Each old channel missing from the new list has its collector removed; for example, old
      // {A,B,C} and new {B,C,D} removes only A. D is not created here: a collector is created only
      // when an Open* call asks for it.
      if (ListOfChannelStrings != null)
      {
        foreach (var oldChannel in ListOfChannelStrings)
        {
          var isRemoved = newListOfChannelStrings.All(newChannel => newChannel != oldChannel);
          if (isRemoved)
          {
            RemoveChannel(oldChannel);
          }
        }
      }
      
      ListOfChannelStrings = newListOfChannelStrings;

      // Numbering is rebuilt from scratch. n counts every entry, duplicates included, and a
      // duplicate keeps its first number, so {A,B,A,C} maps A=1, B=2, C=4.
      ListOfChannelsWithGlobalNumber.Clear();
      var channelListLog = "";
      var n = 0;
      foreach (var channel in ListOfChannelStrings)
      {
        n++;

        if (!ListOfChannelsWithGlobalNumber.ContainsKey(channel))
        {
          ListOfChannelsWithGlobalNumber.Add(channel,n);
        }
        channelListLog = channelListLog + channel + ", ";
      }
      // An empty list raises no event and starts no own-ship subscription; with the map now empty,
      // CreateNewChannel refuses every channel.
      if (ListOfChannelStrings.Length != 0)
      {
        InvokeChannelsReady();
        // This runs on every non-empty list, but only the first call builds the own-ship
        // subscriptions; later calls return false at once.
        InitializeParameters();
      }
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name + ": " + channelListLog);
    }
    #endregion

    #region Parameters
    /// <summary>
    /// Returns false when the parameters are already set up or there is no service locator;
    /// otherwise it returns true, even when an exception was caught and only reported.
    /// </summary>
    public bool InitializeParameters()
    {
      if (_parameterSet != null)
      {
        // Already initialized
        return false;
      }

      if (_serviceLocator == null)
      {
        return false;
      }

      try
      {
        _parameterSet = new ParameterProxySet(_serviceLocator.LocateService(typeof (IParameterServerDN)));

        _parameterSet.Add(SoundVelocityDoubleParameterProxy.Initialize(EKText.OwnShipString + "/" + EKText.EnvironmentDataString + "/" + EKText.SoundVelocityString));
        _parameterSet.Add(TemperatureDoubleParameterProxy.Initialize(EKText.OwnShipString + "/" + EKText.EnvironmentDataString + "/" + EKText.TemperatureString));
        _parameterSet.Add(LatitudeDoubleParameterProxy.Initialize(EKText.OwnShipString + "/" + OwnShipParam.PositionLatString));
        _parameterSet.Add(HeadingDoubleParameterProxy.Initialize(EKText.OwnShipString + "/" + OwnShipParam.HeadingString));
        _parameterSet.Add(VesselDistanceDoubleParameterProxy.Initialize(EKText.OwnShipString + "/" + OwnShipParam.VesselDistanceString));

        _parameterSet.Subscribe(ServerApplicationPrefix);

        // Handlers are attached only after Subscribe; latitude and heading changes drive the
        // readiness of buffered pings.
        LatitudeDoubleParameterProxy.ValueChangeEvent += LatitudeDoubleParameterProxyOnValueChangeEvent;
        HeadingDoubleParameterProxy.ValueChangeEvent += HeadingDoubleParameterProxyOnValueChangeEvent;

        BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      }
      catch (Exception e)
      {
        BaseCollector.ShowExceptionMessage(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
      }
      return true;
    }
    #endregion


    public void UpdateSensorInfo()
    {
      // Offsets are refreshed only when the own-ship manager also implements
      // IOwnShipConfiguration; otherwise they keep their previous values.
      var ownShipConfig = _ownShipManager as IOwnShipConfiguration;
      if (ownShipConfig == null) return;

      var configuredSensors = ownShipConfig.GetConfiguredSensorList();
      if (configuredSensors != null)
      {
        foreach (var configuredSensor in configuredSensors)
        {
          // Sensors are matched by CustomName. Because of the else-if, a sensor named as the
          // position sensor is never also used as the motion sensor, and when several sensors
          // match, the last one in the list wins.
          if (configuredSensor.CustomName == ownShipConfig.CurrentPositionSensor)
          {
            GPSOffsetX = configuredSensor.XOffset;
            GPSOffsetY = configuredSensor.YOffset;
            GPSOffsetZ = configuredSensor.ZOffset;
          }
          else if (configuredSensor.CustomName == ownShipConfig.CurrentMotionSensor)
          {
            MotionOffsetX = configuredSensor.XOffset;
            MotionOffsetY = configuredSensor.YOffset;
            MotionOffsetZ = configuredSensor.ZOffset;
          }
        }
      }
    }
    #region 
    private void HeadingDoubleParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      // Runs under the buffer lock so StartNewPing and the clear methods cannot change the list
      // during the loop.
      lock (_pingInfoList)
      {
        // The unboxing cast expects a boxed double. A value of exactly zero is skipped, and
        // returning leaves the lock.
        if ((double)args.parameterValue == 0) return; // ignore heading==0.00...01

        try
        {
          for (var i = 0; i < _pingInfoList.Count; i++)
          {
            // && binds tighter than ||, so an entry is verified when it is older than the heading
            // sample and not yet heading-ready, or whenever the buffer holds more than 100 pings.
            // Example: a ping at time 1000 that is not ready is verified by a heading sample
            // stamped 1005, but not by one stamped 995.
            if (args.parameterTime > _pingInfoList.ElementAt(i).Key && !_pingInfoList.ElementAt(i).Value.OwnShipHeadingReady || _pingInfoList.Count > MaxNrPingsInBuffer)
            {
              _pingInfoList.ElementAt(i).Value.VerifyHeadingData();
            }
          }
        }
        catch (Exception e)
        {
          BaseCollector.ShowExceptionMessage(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
        }
      }
    }
    #endregion

    #region
    private void LatitudeDoubleParameterProxyOnValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      // Sensor offsets are refreshed on every latitude update, outside the lock and before the
      // zero check, so a zero latitude still updates them.
      UpdateSensorInfo();
      lock (_pingInfoList)
      {
        if ((double)args.parameterValue == 0) return; // ignore lat==0.00...01

        try
        {
          for (var i = 0; i < _pingInfoList.Count; i++)
          {
            // Same rule as in the heading handler: the entry is older than the sample and not yet
            // position-ready, or the buffer holds more than 100 pings.
            if (args.parameterTime > _pingInfoList.ElementAt(i).Key && !_pingInfoList.ElementAt(i).Value.OwnShipPositionReady || _pingInfoList.Count > MaxNrPingsInBuffer)
            {
              // Make the channel channelCollectibles ready for processing
              foreach (var channelCollectibles in ChannelCollectorList)
              {
                // Every channel collector is told own-ship data is ready for this ping time before
                // the ping's own position data is verified.
                channelCollectibles.MakeOwnshipDataReady(_pingInfoList.ElementAt(i).Value.PingTime);
              }
              _pingInfoList.ElementAt(i).Value.VerifyPositionData();
            }
          }
        }
        catch (Exception e)
        {
          BaseCollector.ShowExceptionMessage(GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, e);
        }
      }
    }
    #endregion
    public void TerminateParameters()
    {
      // The channel-list subscription is closed first so no new list can arrive while the existing
      // collectors are being removed.
      CloseListOfChannelsSubscription();
      if (ListOfChannelStrings != null)
      {
        foreach (var channelId in ListOfChannelStrings)
        {
          RemoveChannel(channelId);
        }
      }

      LatitudeDoubleParameterProxy.ValueChangeEvent -= LatitudeDoubleParameterProxyOnValueChangeEvent;
      HeadingDoubleParameterProxy.ValueChangeEvent -= HeadingDoubleParameterProxyOnValueChangeEvent;

      // When the own-ship set was never built, the method returns here, so the ping buffer is not
      // cleared on this path.
      if (_parameterSet == null) return;

      _parameterSet.Unsubscribe();
      _parameterSet.Terminate();
      _parameterSet = null;

      // Clears the buffer and asks each remaining collector to clear its channel info; at this
      // point the collectors for the channels in ListOfChannelStrings have already been removed.
      ClearAllPingInfo();

      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
    }

    #region dataSubscriptions

    /// <summary>
    /// Like every Open* method here, this first makes sure a collector exists and then opens one
    /// kind of subscription on it; ids not in the current channel list are logged and ignored.
    /// </summary>
    public void OpenDepthSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenDepthSubscriptions();
    }

    /// <summary>
    /// Close* methods never create a collector; an unknown id does nothing.
    /// </summary>
    public void CloseDepthSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseDepthSubscriptions();
    }

    public void OpenBiomassSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenBiomassSubscriptions();
    }

    public void CloseBiomassSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseBiomassSubscriptions();
    }

    /// <summary>
    /// Returns false for a null id, an empty channel map or an id not in the map, and true when the
    /// collector already exists or has just been created.
    /// </summary>
    private bool CreateNewChannel(string channelLongID)
    {
      if (channelLongID == null) return false;

      if (ListOfChannelsWithGlobalNumber.Count <= 0) return false;

      // FirstOrDefault gives 0 for a missing key, and numbers start at 1, so 0 means inactive. For
      // example, with the map {A=1,B=2}, asking for C yields 0, which logs the warning and returns
      // false.
      var channelNum = ListOfChannelsWithGlobalNumber.Where(ch => ch.Key == channelLongID).Select(ch => ch.Value).FirstOrDefault();
      if (channelNum <= 0)
      {
        MsgLog.LogWarningMessageByID("AGA2", "Check output configurations. Inactive channel: ", channelLongID);
        return false;
      }

      if (ChannelCollectorList.Exists(channelCollectiblesList => channelCollectiblesList.ChannelId == channelLongID)) return true;

      var newChannelCollectibles = new ChannelCollector(channelLongID, _serviceLocator);

      // Keys in the map are unique, so this sets the number from the single matching entry and
      // stops.
      foreach (var channel in ListOfChannelsWithGlobalNumber.Where(ch => ch.Key == channelLongID))
      {
        newChannelCollectibles.ChannelNumber = channel.Value;
        break;
      }

      newChannelCollectibles.InitializeParameters();
      // Ping and remove events are wired before the collector joins the list, so its first ping
      // start feeds StartNewPing.
      newChannelCollectibles.PingFinished += ChannelCollectorOnPingFinished;
      newChannelCollectibles.PingStarted += ChannelCollectorOnPingStarted;
      newChannelCollectibles.RemoveChannel += ChannelCollectorOnRemoveChannel;
      ChannelCollectorList.Add(newChannelCollectibles);

      BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + channelLongID, System.Reflection.MethodBase.GetCurrentMethod().Name);
      return true;
    }

    private void ChannelCollectorOnPingStarted(object sender, PingStartedEventArgs pingStartedEventArgs)
    {
      // Several channels can report the same ping time; StartNewPing ignores times already in the
      // buffer, so only one entry is created per ping.
      StartNewPing(pingStartedEventArgs.PingTime);
    }

    /// <summary>
    /// PingFinished is raised only when every collector reports IsPingFinished and all share one
    /// CurrentPingTime. For example, A and B both finished at 500 raises it, but A at 500 and B at
    /// 510 does not. A time of 0 is treated as unset when picking the reference.
    /// </summary>
    private void ChannelCollectorOnPingFinished(object sender, EventArgs eventArgs)
    {
      var pingFinished = true;

      ulong pingTime = 0;
      foreach (var ch in ChannelCollectorList)
      {
        if (!ch.IsPingFinished)
        {
          pingFinished = false;
          break;
        }
      }
      if (pingFinished)
      {
        foreach (var ch in ChannelCollectorList)
        {
          if (pingTime == 0)
            pingTime = ch.CurrentPingTime;

          if (pingTime != ch.CurrentPingTime)
          {
            pingFinished = false;
            break;
          }
        }
      }
      if (pingFinished)
      {
        // The event is raised before ResetPing, so handlers can still read each channel's state
        // for the finished ping.
        InvokePingFinished(); // trig every time a ping is read over all existing channels
        foreach (var ch in ChannelCollectorList)
        {
          ch.ResetPing();
        }
      }

    }

    #endregion

    #region remove

    /// <summary>
    /// The collector leaves the list first, then its parameters and its Sv, power, angle, TS, depth
    /// and echogram subscriptions are closed, its events are detached and its info is cleared.
    /// </summary>
    private void RemoveChannel(string channelLongID)
    {
      if (ChannelCollectorList == null) return;

      var channelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (channelCollectibles != null)
      {
        ChannelCollectorList.Remove(channelCollectibles);
        channelCollectibles.TerminateParameters();
        channelCollectibles.CloseSampleDataSvSubscriptions();
        channelCollectibles.CloseSampleDataPowerSubscriptions();
        channelCollectibles.CloseSampleDataAngleSubscriptions();
        channelCollectibles.CloseSampleDataTSSubscriptions();
        channelCollectibles.CloseDepthSubscriptions();
        channelCollectibles.CloseEchogramSubscriptions();
        channelCollectibles.PingFinished -= ChannelCollectorOnPingFinished;
        channelCollectibles.PingStarted -= ChannelCollectorOnPingStarted;
        channelCollectibles.RemoveChannel -= ChannelCollectorOnRemoveChannel;
        channelCollectibles.ClearAllChannelInfo();
      }
      // The debug message is logged even when no collector had this id.
      BaseCollector.ShowDebugMessage(Debug, GetType().Name + ": " + channelLongID, System.Reflection.MethodBase.GetCurrentMethod().Name);
    }

    public void ClearAllPingInfo()
    {
      // C# locks are reentrant, so SendPingInfoToOutput can call this while it already holds the
      // same lock.
      lock (_pingInfoList)
      {
        var listCount = _pingInfoList.Count;
        // Entries are removed from the end backwards, so the indices that remain stay valid.
        for (var i = listCount - 1; i >= 0; i--)
        {
          _pingInfoList.RemoveAt(i);
        }
        foreach (var channelCollectibles in ChannelCollectorList)
        {
          channelCollectibles.ClearAllChannelInfo();
        }
      }
    }

    /// <summary>
    /// Each key is removed from the buffer if present, and every channel is asked to drop its info
    /// for that ping time whether or not the key was buffered.
    /// </summary>
    public void ClearPinfInfoFromList(List<ulong> removeList)
    {
      lock (_pingInfoList)
      {
        foreach (var key in removeList)
        {
          if (_pingInfoList.ContainsKey(key))
          {
            _pingInfoList.Remove(key);
          }
          foreach (var channels in ChannelCollectorList)
          {
            channels.RemoveChannelInfoForPingTime(key);
          }
        }
      }
    }
    #endregion

    #region StartNewPing
    private void StartNewPing(ulong pingTime)
    {
      lock (_pingInfoList)
      {
        // A ping time already in the buffer is ignored and does not advance the ping number.
        if (_pingInfoList.Keys.Contains(pingTime))
        {
          return;
        }
        _pingNumber++;

        // Sound velocity, temperature and vessel distance are read once here, so each PingInfo
        // keeps the values current when its ping started.
        var pingInfo = new PingInfo(_ownShipManager)
                       {
                         SoundVelocity = SoundVelocityDoubleParameterProxy.GetValue(),
                         Temperature = TemperatureDoubleParameterProxy.GetValue(),
                         VesselDistance = VesselDistanceDoubleParameterProxy.GetValue(),
                         PingTime = pingTime,
                         PingNumber = _pingNumber
                       };
        _pingInfoList.Add(pingTime, pingInfo);
        CurrentPingInfo = pingInfo;
        CurrentPingInfo.MakeOwnshipDataReady();
      }
    }
    #endregion

    #region GetMethods
    public ChannelInfo GeChannelInfoByChannelIDAndPingTime(string channelID, ulong pingTime)
    {
      // Returns null for an unknown channel id; otherwise the collector decides the result for
      // that ping time.
      var channelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelID);
      if (channelCollectibles == null)
      {
        return null;
      }
      return channelCollectibles.GetChannelInfoForPingTime(pingTime);
    }
    #endregion

    private void ChannelCollectorOnRemoveChannel(object sender, RemoveChannelEventArgs removeChannelEventArgs)
    {
      // Lets a collector ask for its own removal, which follows the same path as a channel
      // dropping out of the list.
      RemoveChannel(removeChannelEventArgs.LongChannelID);
    }

    // write PingInfo data to output
    public bool SendPingInfoToOutput(IBaseOutput iBaseOutputInterface, ref bool needForbufferingData, ref List<ulong> removeList)
    {
      // Returns true only when a write to the output returns false; every other exit returns
      // false. removeList is only added to here, so it can hold keys from earlier calls until the
      // caller clears it.
      lock (_pingInfoList)
      {
        var dataOutputMakerInterface = iBaseOutputInterface as IDataOutputMaker;

        if (dataOutputMakerInterface == null)
        {
          return false;
        }

        var outputInterface = iBaseOutputInterface.Output;

        if (outputInterface == null)
        {
          return false;
        }

        // Waiting path: buffered pings are written only once the own-ship data the maker needs is
        // ready.
        if (dataOutputMakerInterface.MustWaitForPosition || dataOutputMakerInterface.MustWaitForHeading)
        {
          needForbufferingData = true;
          foreach (var pingData in _pingInfoList)
          {
            var pingInfo = pingData.Value;
            // Three cases: position-only makers need OwnShipPositionReady, heading-only makers
            // need OwnShipHeadingReady, and makers waiting for both need both flags.
            if ((pingInfo.OwnShipPositionReady && dataOutputMakerInterface.MustWaitForPosition && !dataOutputMakerInterface.MustWaitForHeading) || (pingInfo.OwnShipHeadingReady && dataOutputMakerInterface.MustWaitForHeading && !dataOutputMakerInterface.MustWaitForPosition) || (pingInfo.OwnShipHeadingReady && dataOutputMakerInterface.MustWaitForHeading && dataOutputMakerInterface.MustWaitForPosition && pingInfo.OwnShipPositionReady))
            {
              var outputData = dataOutputMakerInterface.MakeOutPutData(pingInfo);
              // The key is recorded even when the maker returns null, so the ping is marked for
              // removal whether or not data was produced.
              if (!removeList.Contains(pingData.Key))
              {
                removeList.Add(pingData.Key);
              }
              if (outputData != null)
              {
                // lastItem compares counts only. With 3 buffered pings and 3 keys in removeList it
                // is true, which tells the output this write is the last of the batch.
                var lastItem = _pingInfoList.Count == removeList.Count;
                if (!outputInterface.WriteBufferToOutput(outputData, pingInfo.PingTime, lastItem))
                {
                  // A failed write ends the pass at once; the pings after it stay in the buffer
                  // for a later call.
                  return true;
                }
              }
            }
          }
          // The flush runs after the loop, so pings written in this pass are cleared together with
          // the rest of the buffer.
          if (_pingInfoList.Count > MaxNrPingsInBuffer)
          {
            BaseCollector.ShowDebugMessage(1, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name + "Flushing the ping buffer!!!");
            ClearAllPingInfo();
          }
        }
        else
        {
          // Without waiting, only the latest ping is written, and the buffer is left as it is.
          var outputData = dataOutputMakerInterface.MakeOutPutData(CurrentPingInfo);
          if (outputData == null) return false;
          if (!outputInterface.WriteBufferToOutput(outputData, CurrentPingInfo.PingTime, true)) return true;
        }
      }
      return false;
    }

    #region dataSubscriptions

    /// <summary>
    /// The optional echogram configuration is handed on unchanged to the collector's Sv
    /// subscription.
    /// </summary>
    public void OpenSampleDataSvSubscriptions(string channelLongID, EchogramOutputConfiguration echogramOutput = null)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenSampleDataSvSubscriptions(echogramOutput);
    }

    public void CloseSampleDataSvSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseSampleDataSvSubscriptions();
    }

    /// <summary>
    /// With sub-bottom processing present, Ss requests open the processing-chain subscriptions
    /// instead of the plain Ss ones.
    /// </summary>
    public void OpenSampleDataSsSubscriptions(string channelLongID, EchogramOutputConfiguration echogramOutput = null)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      if (_useSubBottomProcessing)
      {
        newChannelCollectibles.OpenSampleDataProcessingChainSubscriptions(echogramOutput);
      }
      else
      {
        newChannelCollectibles.OpenSampleDataSsSubscriptions(echogramOutput);
      }
    }

    /// <summary>
    /// Uses the same flag as the open call, so the kind of subscription that was opened is the one
    /// closed.
    /// </summary>
    public void CloseSampleDataSsSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      if (_useSubBottomProcessing)
      {
        newChannelCollectibles.CloseSampleDataProcessingChainSubscriptions();
      }
      else
      {
        newChannelCollectibles.CloseSampleDataSsSubscriptions();
      }
    }

    /// <summary>
    /// Same pattern as the Sv method, with no configuration argument.
    /// </summary>
    public void OpenSampleDataPowerSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenSampleDataPowerSubscriptions();
    }

    public void CloseSampleDataPowerSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseSampleDataPowerSubscriptions();
    }

    /// <summary>
    /// Same create-then-open pattern, for complex sample data.
    /// </summary>
    public void OpenSampleDataComplexSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenSampleDataComplexSubscriptions();
    }

    public void CloseSampleDataComplexSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseSampleDataComplexSubscriptions();
    }

    /// <summary>
    /// Same create-then-open pattern, for real-part sample data.
    /// </summary>
    public void OpenSampleDataRealPartSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenSampleDataRealPartSubscriptions();
    }

    public void CloseSampleDataRealPartSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseSampleDataRealPartSubscriptions();
    }

    /// <summary>
    /// Same pattern, for angle sample data.
    /// </summary>
    public void OpenSampleDataAngleSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenSampleDataAngleSubscriptions();
    }

    public void CloseSampleDataAngleSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseSampleDataAngleSubscriptions();
    }

    /// <summary>
    /// Same pattern, for TS sample data.
    /// </summary>
    public void OpenSampleDataTSSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenSampleDataTSSubscriptions();
    }

    public void CloseSampleDataTSSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseSampleDataTSSubscriptions();
    }

    public void OpenEchogramSubscriptions(string channelLongID, EchogramOutputConfiguration echogramOutput)
    {
      // An explicit null check on the id, before the list check and the debug message;
      // CreateNewChannel would also reject a null id.
      if (channelLongID == null) return;
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenEchogramSubscriptions(echogramOutput);
    }

    /// <summary>
    /// Change never creates a collector; for an unknown id it does nothing, so the echogram
    /// subscription must have been opened first.
    /// </summary>
    public void ChangeEchogramSubscriptions(string channelLongID, EchogramOutputConfiguration echogramOutput)
    {
      if (channelLongID == null) return;
      if (ChannelCollectorList == null) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.ChangeEchogramSubscriptions(echogramOutput);
    }

    public void CloseEchogramSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseEchogramSubscriptions();
    }

    /// <summary>
    /// Echo-trace subscriptions take an EK500 output configuration rather than an echogram
    /// configuration.
    /// </summary>
    public void OpenEchogramTraceSubscriptions(string channelLongID, EK500OutputConfiguration eK500Output)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
      if (!CreateNewChannel(channelLongID)) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.OpenEchoTraceSubscriptions(eK500Output);
    }

    /// <summary>
    /// Like ChangeEchogramSubscriptions, this updates only an existing collector.
    /// </summary>
    public void ChangeEchogramTraceSubscriptions(string channelLongID, EK500OutputConfiguration eK500Output)
    {
      if (channelLongID == null) return;
      if (ChannelCollectorList == null) return;

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.ChangeEchoTraceSubscriptions(eK500Output);
    }

    public void CloseEchogramTraceSubscriptions(string channelLongID)
    {
      if (ChannelCollectorList == null) return;
      BaseCollector.ShowDebugMessage(Debug, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);

      var newChannelCollectibles = ChannelCollectorList.Find(ch => ch.ChannelId == channelLongID);
      if (newChannelCollectibles == null) return;

      newChannelCollectibles.CloseEchogramTraceSubscriptions();
    }
    #endregion
    /// <summary>
    /// Null entries are skipped; each collector gathers range values from the given echogram
    /// configuration.
    /// </summary>
    public void CollectDataRangeValuesFromOutputs(EchogramOutputConfiguration echogramOutType)
    {
      foreach (var channelCollector in ChannelCollectorList.Where(channelCollector => channelCollector != null))
      {
        channelCollector.CollectDataRangeValuesFromOutputs(echogramOutType);
      }
    }
    /// <summary>
    /// Clears the range values gathered by the method above in every non-null collector.
    /// </summary>
    public void ResetCollectDataRangeValuesFromOutputs()
    {
      foreach (var channelCollector in ChannelCollectorList.Where(channelCollector => channelCollector != null))
      {
        channelCollector.ResetCollectDataRangeValuesFromOutputs();
      }
    }
  }
}

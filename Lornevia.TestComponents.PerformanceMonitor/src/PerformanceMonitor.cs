using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.InteropInterfaces.RemoteCommandManagement;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

/*
 * PerformanceMonitor component. This component builds up a list of LogPoints that are defined in the configuration
 * and adds LocalParameterChanged to their events [ParameterProxy.ValueChangeEvent]. When a change event is received,
 * each LogPoint logs its value through the logging function [LogValue()] and the old value [PreviousValue()].
 * 
 * ExternLoggers are values that are set by other components through the IPerformanceMonitor interface.
 * 
 * Remote LogPoints cannot be resolved at component start. They are resolved when the IRemoteApplicationObserver
 * events arrive, by checking the remote beamformer applications and creating a parameter set for each of them.
 */ 
namespace Lornevia.TestComponents.PerformanceMonitor
{
  public class BeamformerProxy
  {
    public string RemoteID { get; set; }
    public ParameterProxySet ProxySet { get; set; }
  }

  public class PerformanceMonitor : ParameterProviderComponent, IRemoteApplicationObserver, IPerformanceMonitor
  {
    #region fields
    private readonly List<LogPoint> _logPoints = new List<LogPoint>();
    private ParameterProxySet _localParameterSet;
    private Dictionary<string, BeamformerProxy> _knownApplications = new Dictionary<string, BeamformerProxy>();
    private readonly IntParameter _logFlag = new IntParameter();
    private ulong _startTime;
    private ulong _thisTime;
    private int roundCounter = 1;
    private readonly Dictionary<string, List<LogPoint>> _remoteUsedPoints = new Dictionary<string, List<LogPoint>>();
    #endregion

    public PerformanceMonitor()
    {
      Add(_logFlag.Initialize("Logging", "Control start and stop of logging", 0));
      _logFlag.ParameterValueChanged += LogFlagChanged;
    }

    /*
     * The main components have no children we store the LogPoints and used the classes Logging function.
     */ 
    protected override IEnumerable GetChildren()
    {
      return null;
    }

    /*
     * Needed its own logger. Also registers as observer of remote applications. 
     */
    protected override bool OnAcquireServices()
    {
      if (!MsgLog.IsOk)
      {
        MsgLog.Initialize(Integrator);
      }
      var service = LocateService<IRemoteApplicationManager>();
      if (service != null)
        service.AddObserver(this, RemoteApplicationEvents_tag.RAE_INFO);

      return base.OnAcquireServices();
    }

    /*
     * Creating the LogPoints to watch. 
     */
    protected override bool OnLoadConfiguration()
    {
      if (ConfigStg == null)
      {
        return false;
      }

      // The "Logger" nodes are read below the "Loggers" node; the navigation is not undone
      // afterwards.
      ConfigStg.NavigateDown("Loggers");
      var collection = ConfigStg.CurrentNode.SelectNodes("Logger");
      if (collection != null)
        foreach (XmlNode node in collection)
        {
          var name = XmlUtilities.GetXmlAttribute(node, "Name");
          var path = XmlUtilities.GetXmlAttribute(node, "Path");
          var source = XmlUtilities.GetXmlAttribute(node, "Source");
          var description = XmlUtilities.GetXmlAttribute(node, "Description");
          var type = XmlUtilities.GetXmlAttribute(node, "Type");
          var newLog = new LogPoint(name, path, source, description);
          _logPoints.Add(newLog);
          // If type is Accumulated, there is no need to log all changes
          if (type == "Accumulated")
          {
            newLog.ChangeType = false;
          }
          // If type is PingController, there is a need to log ping time too
          if (type == "PingController")
          {
            newLog.PingController = true;
            // The ping-time point is inserted right after its controller, so it sits next to it in
            // the header and in each line. It has no path, so it is an extern point.
            var newLogPing = new LogPoint("PingTime", null, null, "Ping time from " + newLog.LoggerName);
            newLogPing.ChangeType = false;
            newLog.ControlPoint = newLogPing;
            _logPoints.Add(newLogPing);
          }
        }
      return base.OnLoadConfiguration();
    }

    /*
     * Adding all the local LogPoints, this has no information about remote LogPoints. 
     */
    protected override bool OnStart()
    {
      _localParameterSet = new ParameterProxySet(LocateService<IParameterServerDN>());
      foreach (var logPoint in _logPoints)
      {
        // Remote points wait for a beamformer to connect, and extern points have no parameter, so
        // only local points join the local set here.
        if (!logPoint.RemoteLogger && !logPoint.ExternLogger)
        {
          _localParameterSet.Add(logPoint.Initialize(this));
        }
      }

      return base.OnStart();
    }

    /*
     * When releasing the services, we need to unsubscribe from the local LogPoints. 
     */
    protected override bool OnReleaseServices()
    {
      if (_localParameterSet != null && _localParameterSet.Parameters != null)
      {
        _localParameterSet.Unsubscribe();
        _localParameterSet.Terminate();
        _localParameterSet = null;
      }
      return base.OnReleaseServices();
    }

    #region IRemoteApplicationObserver

    /*
     * Not used. 
     */
    public void NotifyApplicationAlive(object pIUnkApp)
    {
    }

    /*
     * Here we check for existing remote nodes.
     */
    public void NotifyApplicationConnected(object pIUnkApp)
    {
      CheckApplications();
    }

    /*
     * Here we check that our remote parameterset still exist.
     */
    public void NotifyApplicationDisconnected(object pIUnkApp)
    {
      CheckApplications();
    }

    /*
     * Not used. 
     */
    public void NotifyApplicationNameChanged(object pIUnkApp)
    {
    }

    /*
     * Not used. 
     */
    public void NotifyApplicationParameterChanged(object pIUnkApp)
    {
    }

    /*
     * When a new application is started, we can check a new one.
     */
    public void NotifyNewApplication(object pIUnkApp)
    {
      CheckApplications();
    }
    #endregion

    #region IPerformanceMonitor
    /*
     * For adding log points after component start, for components that cannot wait for the PerformanceMonitor component to start.
     */
    public bool AddLogPoint(string name, string description, string type)
    {
      var newLog = new LogPoint(name, null, null, description);
      _logPoints.Add(newLog);
      if (type == "Accumulated")
      {
        newLog.ChangeType = false;
      }
      // Logging is already running, so the header is written again to show the new column. Earlier
      // lines keep the old column count.
      if (_logFlag == 1)
        WriteHeader(); 
      return true;
    }

    public bool UpdateLogPoint(string name, ulong time, int newValue)
    {
      LogPoint pointToBeUpdated = null;
      // Only the first point with this name is updated. A point with a null name throws here.
      foreach (var logPoint in _logPoints.Where(logPoint => logPoint.LoggerName.Equals(name)))
      {
        pointToBeUpdated = logPoint;
        logPoint.NewValue(newValue);
        break;
      }
      if (pointToBeUpdated != null)
      {
        // The caller's time is used as given, so it must be on the same tick scale as _startTime.
        _thisTime = time;
        if (pointToBeUpdated.ChangeType)
          WriteChange(pointToBeUpdated.Proxy);
      }
      return pointToBeUpdated != null;
    }

    public bool RemoveLogPoint(string name)
    {
      LogPoint logToRemove = null;
      // Every point with this name is unsubscribed, but only the last one found is removed from
      // the list.
      foreach (var logPoint in _logPoints.Where(logPoint => logPoint.LoggerName.Equals(name)))
      {
        logToRemove = logPoint;
        logPoint.Proxy.Unsubscribe();
      }
      if (logToRemove != null)
      {
        _logPoints.Remove(logToRemove);
        return true;
      }
      return false;
    }

    #endregion

    /*
     * We receive the trigger when a change occurs, and can start the logging process here. 
     */ 
    public void LocalParameterChanged(object sender, ValueChangeEventArgs args)
    {
      // _startTime is reset to 0 when logging is switched on, so the first change after that fixes
      // time zero for the line offsets.
      if (_startTime == 0)
      {
        _startTime = args.parameterTime;
      }

      // The ExternLoggers will not have the correct time stamp and we want to take some action anyways
      if (args.parameterTime != 0)
      {
        _thisTime = args.parameterTime;
      }

      WriteChange(sender);
    }

    /*
     * Generates the Log output.
     * The LogPoint relating to the "changed" parameter will be sent as is, all other will be resent with their old value.
     */
    private void WriteChange(object sender)
    {
      // The offset is in raw ticks. Both lines are built over the same ordered list, so column i
      // always belongs to the same point as header column i.
      string outputOld = "ParameterChange;" + (_thisTime - _startTime).ToString(CultureInfo.InvariantCulture) + ";";
      string output = outputOld;

      foreach (var point in _logPoints)
      {
        // PreviousValue is called first because, for the sender, it updates the stored previous
        // value; LogValue does not depend on that value.
        outputOld = outputOld + point.PreviousValue(sender) + ";";
        output = output + point.LogValue() + ";";
      }
      MsgLog.LogDebugMessage("This Output: " + output);
      MsgLog.LogDebugMessage("Previous Output: " + outputOld);
    }

    /*
     * If the logging is off we should not try to subscribe to any point, neither local or remote. If it is on it should handle multiple times. 
     */
    private void LogFlagChanged(IntParameter sender, ParameterValueChangedEventArgs<int> args)
    {
      // Values other than 0 and 1 do nothing. Setting 1 again writes the header and subscribes
      // once more.
      if (args.Value == 1)
      {
        _startTime = 0;
        WriteHeader();
        // _localParameterSet is created in OnStart, so a flag change before start would throw
        // here.
        _localParameterSet.Subscribe("Local");
        lock (_knownApplications)
        {
          foreach (var known in _knownApplications.Values)
          {
            known.ProxySet.Subscribe(known.RemoteID);
            MsgLog.LogDebugMessage("Subscribed to " + known.RemoteID);
          }
        }
      }
      else if (args.Value == 0)
      {
        _localParameterSet.Unsubscribe();
        lock (_knownApplications)
        {
          foreach (var known in _knownApplications.Values)
          {
            known.ProxySet.Unsubscribe();
            MsgLog.LogDebugMessage("Unsubscribed from " + known.RemoteID);
          }
        }
      }
    }

    /*
     * Generate the header for the Log File.
     */
    private void WriteHeader()
    {
      string output = ";Time;";
      foreach (LogPoint point in _logPoints)
      {
        output = output + point.LoggerName + ";";
      }
      MsgLog.LogDebugMessage(output);
    }

    /*
     * When there is a trigger from an event that something might have changed, we should recheck all current Transceivers.
     * If there is new the system should proxy all the parameters asked for. If the remote has been removed the system 
     * should release the parameters. 
     */ 
    private void CheckApplications()
    {
      lock (_knownApplications)
      {
        // The round number only tags the log lines, so adds and removals from one check can be
        // matched up.
        int newRound = roundCounter++;
        var service = LocateService<IRemoteApplicationManager>();
        if (service != null)
        {
          object appList;

          service.EnumApplicatons(out appList);

          // The known set is rebuilt from scratch. Applications still present are moved over, and
          // whatever is left in the copy has disappeared and is released below.
          var oldApplications = new Dictionary<string, BeamformerProxy>(_knownApplications);
          _knownApplications.Clear();
          var applicationList = new ComEnumUnknown(appList);
          if (applicationList.IsOK())
          {
            foreach (var item in applicationList)
            {
              var ra = item as IRemoteApplication;
              var oi = item as IObjectInfo;
              if (ra != null && oi != null)
              {
                if (oi.Name == "Local")
                  continue;
                // Only logged-in applications whose name contains "beamformer", in any case, are
                // proxied. "Local" is always skipped.
                if (!oi.Name.ToLower().Contains("beamformer")) continue;

                if (ra.IsLoggedIn == 0)
                  continue;

                if (oldApplications.Keys.Contains(oi.Name))
                {
                  _knownApplications.Add(oi.Name, oldApplications[oi.Name]);
                  oldApplications.Remove(oi.Name);
                }
                else
                {
                  try
                  {
                    var newBeamformer = new BeamformerProxy();
                    newBeamformer.RemoteID = oi.Name;
                    ActivateRemote(newBeamformer);
                    MsgLog.LogDebugMessage(oi.Name + " added in round " + newRound);
                    // The beamformer is added only if activation succeeded. A failed one is
                    // retried on the next check because it is not known yet.
                    _knownApplications.Add(oi.Name, newBeamformer);
                  }
                  catch (Exception exception)
                  {
                    MsgLog.LogDebugMessage("Failed to add new transceiver repository. " + exception.Message);
                  }
                }
              }
            }
            // These are the ones that remain and have been removed
            foreach (var oldApp in oldApplications.Values)
            {
              DeactivateRemote(oldApp);
              MsgLog.LogDebugMessage(oldApp.RemoteID + " removed in round " + newRound);
            }
          }
        }
      }
    }

    /*
     * Add remote beamformer points. 
     */
    private void ActivateRemote(BeamformerProxy bf)
    {
      bf.ProxySet = new ParameterProxySet(LocateService<IParameterServerDN>());

      var localLogPoints = new List<LogPoint>();
      var usedPoints = new List<LogPoint>();
      foreach (var logPoint in _logPoints)
      {
        if (logPoint.RemoteLogger)
        {
          // RemoteActivated runs 0→1→2. The first beamformer uses the configured point itself. The
          // second gets a copy named after it, described by its ID, and added to the end of the
          // list. A third or later beamformer gets no points.
          if (logPoint.RemoteActivated == 0)
          {
            bf.ProxySet.Add(logPoint.Initialize(this));
            logPoint.RemoteActivated = 1;
            usedPoints.Add(logPoint);
          }
          else if (logPoint.RemoteActivated == 1)
          {
            // Create new LogPoint for remote, do not use it externally. 
            var newLogPoint = new LogPoint(logPoint.LoggerName + bf.RemoteID, logPoint.LoggerPath, "TRU", bf.RemoteID);
            bf.ProxySet.Add(newLogPoint.Initialize(this));
            localLogPoints.Add(newLogPoint);
            logPoint.RemoteActivated = 2;
            usedPoints.Add(logPoint);
          }
        }
      }
      // Adding Local LogPoints after enumeration [concurrent modification]
      if (localLogPoints.Count > 0)
      {
        // Adding to _logPoints while the loop runs over it would invalidate the enumerator.
        _logPoints.AddRange(localLogPoints);
      }
      _remoteUsedPoints[bf.RemoteID] = usedPoints;

      // When we are logging, we should subscribe to all remote parameters.
      if (_logFlag == 1)
        bf.ProxySet.Subscribe(bf.RemoteID);
    }

    /*
     * Remove remote beamformer points.
     */ 
    private void DeactivateRemote(BeamformerProxy bf)
    {
      List<LogPoint> usedPoints;
      if (_remoteUsedPoints.TryGetValue(bf.RemoteID, out usedPoints))
      {
        foreach (var usedPoint in usedPoints)
          usedPoint.RemoteActivated--;
        _remoteUsedPoints.Remove(bf.RemoteID);
      }
      // Release parameters 
      if (bf.ProxySet != null && bf.ProxySet.Parameters != null)
      {
        bf.ProxySet.Unsubscribe();
        bf.ProxySet.Terminate();
        bf.ProxySet = null;
      }
    }
  }
}

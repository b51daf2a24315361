/*
 * Each LogPoint holds one logged integer, taken either from a parameter proxy bound to LoggerPath
 * or from a value pushed in through NewValue. Initialize hooks the proxy's change event to the
 * monitor's handler and, for ping controllers, to a private handler that feeds the time between
 * zero values into ControlPoint. The monitor builds each log line from LogValue, which gives the
 * current value, and PreviousValue, which gives the value before the change.
 */
using System;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.TestComponents.PerformanceMonitor
{
  public class LogPoint
  {
    private int _previousValue;
    private int _internalValue;
    private ulong _lastTime;
    private const ulong FTMSECOND = 10000;

    #region Properties

    public string LoggerName { get; set; }
    public string LoggerPath { get; set; }
    public bool RemoteLogger { get; set; }
    public int RemoteActivated { get; set; }
    public bool ExternLogger { get; set; }
    public bool ChangeType { get; set; }

    public bool PingController { get; set; }

    public LogPoint ControlPoint { get; set; }

    private readonly IntParameterProxy _loggingParameter = new IntParameterProxy();

    public IntParameterProxy Proxy
    {
      get { return _loggingParameter; }
    }

    public string LogPointDescription { get; set; }

    #endregion

    public LogPoint(string name, string path, string source, string description)
    {
      LoggerName = name;
      LoggerPath = path;
      LogPointDescription = description;
      // Source "TRU" marks a remote point even when path is null; only non-remote points with a
      // null path become extern points, whose value changes only through NewValue.
      if (source == "TRU")
      {
        RemoteLogger = true;
      }
      else if (path == null)
      {
        ExternLogger = true;
      }

      ChangeType = true;
      PingController = false;
    }

    public IParameterProxy Initialize(PerformanceMonitor parent)
    {
      // The monitor handler is attached before the ping handler, so the change line is written
      // before the ping time is updated. A point taken again by a reconnected beamformer keeps
      // one handler of each.
      _loggingParameter.ValueChangeEvent -= parent.LocalParameterChanged;
      _loggingParameter.ValueChangeEvent += parent.LocalParameterChanged;
      if (PingController)
      {
        _loggingParameter.ValueChangeEvent -= LoggingParameterValueChangeEvent;
        _loggingParameter.ValueChangeEvent += LoggingParameterValueChangeEvent;
      }

      // The returned proxy is added by the caller to a local or per-beamformer ParameterProxySet.
      return _loggingParameter.Initialize(LoggerPath);
    }

    private void LoggingParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
    {
      if ((int)args.parameterValue == 0)
      {
        // The first zero only records its time, because _lastTime is still 0. For example, zeros
        // at times 50000 and 80000 pass (80000 - 50000) / 10000 = 3 to the control point.
        if (_lastTime > 0 && ControlPoint != null)
        {
          ControlPoint.NewValue((int)((args.parameterTime - _lastTime) / FTMSECOND));
        }
        _lastTime = args.parameterTime;
      }
    }

    internal void NewValue(int newValue)
    {
      _internalValue = newValue;
    }

    public string LogValue()
    {
      if (ExternLogger)
      {
        return _internalValue.ToString(CultureInfo.InvariantCulture);
      }
      // Local parameter
      if (_loggingParameter.IsValid())
      {
        return _loggingParameter.GetValue().ToString(CultureInfo.InvariantCulture);
      }
      return "Invalid";
    }

    /// <summary>
    /// Only for the point whose proxy raised the change, this returns the value stored at that
    /// point's last change and then stores the current value. Every other valid point reports its
    /// current value.
    /// </summary>
    internal string PreviousValue(object sender)
    {
      if (_loggingParameter.IsValid() || ExternLogger)
      {
        if (_loggingParameter.Equals(sender))
        {
          var value = _previousValue;
          if (ExternLogger)
          {
            _previousValue = _internalValue;
          }
          else
          {
            _previousValue = _loggingParameter.GetValue();
          }
          return value.ToString(CultureInfo.InvariantCulture);
        }
        return LogValue();
      }
      return "Invalid";
    }
  }
}

/*
 * Generic holder for one named telegram value with priority, timestamp and input status.
 * DataReceived stamps the time and goes through the virtual Value setter, which marks the status
 * MANUAL_VALUE and raises OnTelegramValueChanged. DoubleArrayTelegramValue only fixes T to
 * double[].
 */
using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
  public class TelegramValue<T> : ITelegramValue<T>
  {
    T _value;
    public event OnTelegramValueChangedEventHandler OnTelegramValueChanged;

    /// <summary>
    /// Stays MANUAL_MODE until a value is first set.
    /// </summary>
    InputStatus _inputStatus = InputStatus.MANUAL_MODE;

    public TelegramValue()
    {}

    public TelegramValue(string name)
      : this()
    {
      Name = name;
    }

    public TelegramValue(string name, int priority)
    {
      Name = name;
      Priority = priority;
    }

    public TelegramValue(string name, int priority, string telegramName)
    {
      Name = name;
      Priority = priority;
      TelegramName = telegramName;
    }

    public virtual void Convertion(string convertionName)
    {
    }

    #region ITelegramValue Members

    public string Name { get; set; }
    public string TelegramName { get; set; }

    public string InstrumentPosition { get; set; }

    public InputStatus InputStatus
    {
      get { return _inputStatus; }
      set
      {
        _inputStatus = value;
        if(OnTelegramValueChanged != null) OnTelegramValueChanged(this);
      }
    }

    public ulong Timestamp { get; set; }

    public int Priority { get; set; }

    /// <summary>
    /// Hides object.GetType and reports T, so a DoubleTelegramValue gives Double rather than its
    /// own class.
    /// </summary>
    public Type GetType()
    {
      return typeof (T);
    }

    public virtual T Value
    {
      get { return _value; }
      set
      {
        _value = value;
        // Setting InputStatus raises the event itself, so each assignment notifies subscribers
        // twice: once after the status change and once below.
        InputStatus = InputStatus.MANUAL_VALUE;
        if (OnTelegramValueChanged != null) OnTelegramValueChanged(this);
      }
    }

    public virtual T ValueByTime(ulong time)
    {
      // Ignores the time and returns the latest value.
      return Value;
    }

    public virtual void DataReceived(T value, ulong time)
    {
      Timestamp = time;
      Value = value;
    }

    #endregion
  }

  public class DoubleArrayTelegramValue : TelegramValue<double[]>
  {
    public DoubleArrayTelegramValue(string name, int priority)
      : base(name, priority)
    {
      
    }
    public DoubleArrayTelegramValue(string name, int priority, string telegramName)
    : base(name, priority, telegramName)
    {
      
    }

  }
}

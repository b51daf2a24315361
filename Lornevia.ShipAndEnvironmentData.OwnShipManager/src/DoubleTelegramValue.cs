/*
 * Stores double telegram values with an optional unit conversion applied on every write. A
 * conversion name from configuration picks one of two static functions. The overridden Value
 * setter runs that function before passing the result to the base TelegramValue, so data arriving
 * through DataReceived is converted too.
 */
using System;
using System.Collections.Generic;
namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
  public class DoubleTelegramValue : TelegramValue<double>
  {
    const double Knot2ms = 0.5144444444444445;
    const double Rad2Deg = 180d/Math.PI;

    internal delegate double ConvertDelegate(double value);
    /// <summary>
    /// Maps a configuration name to its function; lookup is case-sensitive, and an unknown name
    /// leaves Convert as it was.
    /// </summary>
    static readonly Dictionary<string, ConvertDelegate> ConvertDelegates = new Dictionary<string, ConvertDelegate>() 
    {
      {"Knot2ms", ConvertKnot2ms },
      {"Rad2Deg", ConvertRad2Deg }
    };

    internal ConvertDelegate Convert;


    public DoubleTelegramValue(string name, int priority)
      : base(name, priority)
    {      
    }

    public DoubleTelegramValue(string name, int priority, string telegramName)
      : base(name, priority, telegramName)
    {
    }

    public override double Value
    {
      get { return base.Value; }
      set
      {
        // With Knot2ms selected, assigning 10 stores about 5.144; with Convert null the value is
        // stored unchanged.
        base.Value = Convert != null ? ConvertValue(value, Convert) : value;
      }
    }

    public override void Convertion(string convertionName)
    {
      if (ConvertDelegates.ContainsKey(convertionName))
      {
        Convert = ConvertDelegates[convertionName];
      }
    }

    private double ConvertValue(double value, ConvertDelegate convert)
    {
      return convert(value);
    }

    static double ConvertKnot2ms(double value)
    {
      return value*Knot2ms;
    }

    static double ConvertRad2Deg(double value)
    {
      return value*Rad2Deg;
    }

  }
}

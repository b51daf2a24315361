/*
 * Converts a double to and from text using the given format and the invariant culture, so "." is
 * always the decimal separator; for example, format "F2" shows 3.14159 as "3.14".
 */
using System;
using System.Globalization;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
  /// <summary>
  /// Adapter for handling double as string
  /// </summary>
  public class DoubleWpfParameterAdapter : WpfParameterAdapterT<double>
  {
    public DoubleWpfParameterAdapter(IParameterProxy src, string format, double multiplyFactor)
      : base(
        src,
        d => d.ToString(format, CultureInfo.InvariantCulture),
        s => Double.Parse(s, CultureInfo.InvariantCulture),
        multiplyFactor
      )
    {
    }
  }
}

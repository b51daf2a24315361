/*
 * Double parameter that also carries manual-mode, manual-value and telegram-value state, and
 * registers three attributes with zero defaults when constructed.
 */
using System;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
  class DoubleValue : DoubleParameter
  {
    public bool ManualMode { get; set; }
    public double ManualValue { get; set; }
    public double TelegramValue { get; set; }
    public Int32 Status { get; set; }

    public DoubleValue()
    {
      AddAttribute("ManualMode", 0);
      AddAttribute("ManualValue", 0.0);
      AddAttribute("InstrumentValue", 0.0);
    }
  }
}

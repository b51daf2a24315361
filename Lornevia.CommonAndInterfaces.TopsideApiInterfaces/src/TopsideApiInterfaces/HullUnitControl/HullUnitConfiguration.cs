using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    /// <summary>
    /// Hull unit settings with the ranges of the limits.
    /// </summary>
    public class HullUnitConfiguration
    {
        public DoubleWithRange SpeedAlarmLimit { get; set; }

        public DoubleWithRange InhibitLimit { get; set; }

        public bool InhibitOverrule { get; set; }

        public List<string> HullUnitTypes { get; set; }

        public string SelectedHullUnitType { get; set; }
    }
}

namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    /// <summary>
    /// New hull unit settings sent to UpdateHullUnitConfiguration.
    /// </summary>
    public class HullUnitConfigurationUpdate
    {
        public double SpeedAlarmLimit { get; set; }

        public double InhibitLimit { get; set; }

        public bool InhibitOverrule { get; set; }

        public string SelectedHullUnitType { get; set; }
    }
}

/*
 * Readable and settable switches for separate power circuits and the high voltage supply.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface ISaPowerOnOffControl
    {
        bool PowerShh { get; set; }
        bool PowerShv { get; set; }
        bool PowerFans { get; set; }

        bool HighVoltagePowerSupplyOnOff { get; set; }
    }
}

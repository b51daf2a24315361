namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The core's bottom alarm manager module. It publishes the alarm limits, the available
    /// profiles and the per-ping profile alarm status as parameters; its presence is all the
    /// alarm operations ask of it.
    /// </summary>
    public interface IBottomAlarmManager
    {
    }
}

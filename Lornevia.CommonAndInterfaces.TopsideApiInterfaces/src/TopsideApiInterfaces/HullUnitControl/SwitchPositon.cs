/*
 * Switch state where Off is 0 and the default, and NotPresent is -1.
 */
namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    public enum SwitchPositon
    {
        NotPresent = -1,
        Off = 0,
        On = 1,
    }
}

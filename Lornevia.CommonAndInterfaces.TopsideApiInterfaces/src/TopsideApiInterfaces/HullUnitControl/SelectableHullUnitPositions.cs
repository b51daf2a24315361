/*
 * Commandable hull unit targets, where Up is 0 and therefore the default.
 */
namespace Lornevia.TopsideApiInterfaces.HullUnitControl
{
    public enum SelectableHullUnitPositions
    {
        Up,
        Down,
        Middle
    }
}

/*
 * Menu sides, left or right, coded 0 and 1.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum MenuPosition
    {
        Left = 0x0,
        Right = 0x1
    }
}

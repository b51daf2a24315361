/*
 * Two menu levels, One and Two, coded 0 and 1.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public enum MenuLevel
    {
        One = 0x0,
        Two = 0x1
    }
}

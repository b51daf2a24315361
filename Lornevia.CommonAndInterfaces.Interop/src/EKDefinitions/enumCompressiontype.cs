/*
 * Two compression modes: Mean is 0 and the default, and Peak is 1.
 */
namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    public enum enumCompressiontype
    {
        Mean,
        Peak,
    }
}

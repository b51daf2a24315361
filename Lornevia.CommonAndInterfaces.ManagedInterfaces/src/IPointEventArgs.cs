/*
 * Carries the X and Y coordinates of a point for an event.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPointEventArgs
    {
        double X { get; }
        double Y { get; }
    }
}

/*
 * Gives the time since a point, from a mouse position and a height.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IScrollData
    {
        double TimeSince(double mousePosition, double height);
    }
}

/*
 * Extends horizontal and general view transformations with a passive length, scroll data and a
 * time derived from a mouse position.
 */
using System.Windows;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPassiveViewTransformation : IHorizontalViewTransformations, IViewTransformation
    {
        double TimeSince(Point mousePosition);
        double PassiveLength { get; set; }

        IScrollData ScrollData { get; set; }
    }
}

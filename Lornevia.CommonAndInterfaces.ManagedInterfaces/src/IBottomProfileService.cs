/*
 * Pairs an EmitDepthChanged entry point with a DepthChangedEvent for depth updates.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    public interface IBottomProfileService
    {
        void EmitDepthChanged(double depth);

        event EventHandler<DepthChangedEventArgs> DepthChangedEvent;
    }
}

/*
 * A camera that can be aimed at an easting/northing position through a view transformation.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IWorldPosCamera : ICamera
    {
        void SetTargetPos(IViewTransformation viewTransformation, IVector3 eastingNorthing);
    }
}

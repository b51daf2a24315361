/*
 * A horizontal view transformation with steering that also exposes the fan tilt.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IHorizontalFanViewTransformation : IHorizontalViewTransformations, ITransformationSteering
    {
        double Tilt { get; }
    }
}

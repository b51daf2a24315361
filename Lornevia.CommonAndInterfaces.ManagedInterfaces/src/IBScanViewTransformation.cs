/*
 * Joins the horizontal and general view transformation contracts and adds one settable ping tilt
 * value.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Horizontal view transformation.
    /// </summary>
    public interface IBScanViewTransformation : IHorizontalViewTransformations, IViewTransformation
    {
        double PingTilt { get; set; }
    }
}

/*
 * Adds a slant range and a slant range factor, with a setter that takes the view range and the
 * slant range together.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IHorizontalSlantRangeViewTransformations : IHorizontalFanViewTransformation
    {

        double SlantRange { get; }

        double SlantRangeFactor { get; }
        void SetRanges(IVector3 viewRange, double slantRange);
    }
}

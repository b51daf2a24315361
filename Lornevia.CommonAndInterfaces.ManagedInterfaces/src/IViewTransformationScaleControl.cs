/*
 * Switches automatic and uniform view scaling, forces a recalculation, and sets the range-to-scale
 * matrix.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IViewTransformationScaleControl
    {
        bool AutoCalculateScale { get; set; }
        bool UseUniformScale { get; set; }
        void RecalculateScale();
        IMatrix Range2ScaleMatrix { set; }
    }
}

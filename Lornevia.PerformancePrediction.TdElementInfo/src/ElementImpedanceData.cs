/*
 * Holds only an 800-element count constant and an empty constructor.
 */
namespace Lornevia.PerformancePrediction.TdElementInfo
{
    public class ElementImpedanceData
    {
        public const int NumberOfElements=800;

        public ElementImpedanceData() { }
    }
}

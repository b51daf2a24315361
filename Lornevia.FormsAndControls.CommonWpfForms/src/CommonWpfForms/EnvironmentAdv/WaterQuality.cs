/*
 * Two water quality values: Freshwater is 0 and Saltwater is 1.
 */
namespace Lornevia.FormsAndControls.CommonWpfForms.EnvironmentAdv
{
    public enum WaterQuality
    {
        Freshwater,
        Saltwater
    }
}

/*
 * Contract for a view model that exposes SampleDataSets and redraws an absorption plot from a
 * calculator, water properties (salinity, depth, acidity, sound speed, temperature) and a
 * frequency range in kHz.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls;

namespace Lornevia.FormsAndControls.CommonWpfForms.EnvironmentAdv
{
    public interface IAbsorptionViewModel
    {
        #region Properties
        SampleDataSets SampleDataSets { get; }
        #endregion

        #region Methods
        void UpdateAbsoptionPlot(IEnvironmentCalculationsDn environmentCalculator, double salinity, double depth,
                                             double acidity, double soundSpeed, double temperature, double frequencyMinkHz,
                                             double frequencyMaxkHz);
        #endregion
    }
}

/*
 * Offset-only view for the sonar origo, bound to OwnShip/Vessel/TransducerOrigoOffsetX, OffsetY
 * and OffsetZ, with the title Sonar Origo and help id SonarOrigoOffsets.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class SonarOrigoViewModel : InstrumentOffsetsViewModel
    {
        public SonarOrigoViewModel(IFormService formService)
            : base(formService, new XyzDataModel("OwnShip/Vessel/TransducerOrigo"))
        {
            HelpId = "SonarOrigoOffsets";
            Title = "Sonar Origo";
        }
    }
}

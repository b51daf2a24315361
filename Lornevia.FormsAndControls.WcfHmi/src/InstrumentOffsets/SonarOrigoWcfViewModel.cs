/*
 * Offset-only sonar origo view whose data model is an OffsetWcfDataModel for
 * OffsetEquipmentType.SonarOrigo instead of parameter paths, with the same title and help id as
 * SonarOrigoViewModel.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class SonarOrigoWcfViewModel : InstrumentOffsetsViewModel
    {
        public SonarOrigoWcfViewModel(IFormService formService)
            : base(formService, new OffsetWcfDataModel(OffsetEquipmentType.SonarOrigo))
        {
            HelpId = "SonarOrigoOffsets";
            Title = "Sonar Origo";
        }
    }
}

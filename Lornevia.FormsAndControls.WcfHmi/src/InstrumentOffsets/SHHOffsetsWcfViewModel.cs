/*
 * Offset and rotation view for the SHH transducer that reads and writes through an
 * OffsetAndRotationWcfDataModel for RotateableEquipmentType.Transducer keyed by "SHH", with the
 * same title and help id as SHHOffsetsViewModel.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class SHHOffsetsWcfViewModel : InstrumentOffsetAndRotationViewModel
    {
        public SHHOffsetsWcfViewModel(IFormService formService)
            : base(formService, new OffsetAndRotationWcfDataModel(RotateableEquipmentType.Transducer, "SHH"))
        {
            Title = "SHH";
            HelpId = "SHHOffsets";
        }
    }
}

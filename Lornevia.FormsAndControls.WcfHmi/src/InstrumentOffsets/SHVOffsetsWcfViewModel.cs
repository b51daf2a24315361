/*
 * Offset and rotation view for the SHV transducer that reads and writes through an
 * OffsetAndRotationWcfDataModel for RotateableEquipmentType.Transducer keyed by "SHV", with the
 * same title and help id as SHVOffsetsViewModel.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class SHVOffsetsWcfViewModel : InstrumentOffsetAndRotationViewModel
    {
        public SHVOffsetsWcfViewModel(IFormService formService)
            : base(formService, new OffsetAndRotationWcfDataModel(RotateableEquipmentType.Transducer, "SHV"))
        {
            Title = "SHV";
            HelpId = "SHVOffsets";
        }
    }
}

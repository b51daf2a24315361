/*
 * Offset and rotation transducer view whose OffsetAndRotationWcfDataModel gets
 * RotateableEquipmentType.Transducer and null as its second argument, where the SHH and SHV views
 * pass their names.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class TransducerOffsetsWcfViewModel : InstrumentOffsetAndRotationViewModel
    {
        public TransducerOffsetsWcfViewModel(IFormService formService)
            : base(formService, new OffsetAndRotationWcfDataModel(RotateableEquipmentType.Transducer, null))
        {
            Title = "Transducer_Generic";
        }
    }
}

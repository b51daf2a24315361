/*
 * Offset-only radar view whose data model is an OffsetWcfDataModel for OffsetEquipmentType.Radar
 * instead of parameter paths, with the same title as RadarOffsetsViewModel.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class RadarOffsetsWcfViewModel : InstrumentOffsetsViewModel
    {
        public RadarOffsetsWcfViewModel(IFormService formService)
            : base(formService, new OffsetWcfDataModel(OffsetEquipmentType.Radar))
        {
            Title = "Radar";
        }
    }
}

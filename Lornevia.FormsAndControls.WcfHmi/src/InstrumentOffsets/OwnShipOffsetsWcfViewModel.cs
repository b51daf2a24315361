/*
 * Offset and dimensions view for the vessel whose values come from and go to
 * IPhysicalConfiguration through ShipWcfDataModel instead of parameter paths, with help id
 * ShipOffsets.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class OwnShipOffsetsWcfViewModel : InstrumentOffsetAndDimensionsViewModel
    {
        public OwnShipOffsetsWcfViewModel(IFormService formService)
            : base(formService, new ShipWcfDataModel())
        {
            HelpId = "ShipOffsets";
        }
    }
}

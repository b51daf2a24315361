/*
 * Offset and dimensions view for the vessel. It binds six fully named parameter paths instead of
 * one shared prefix, for the origin's X, Y and Z and for length, width and height, and uses help
 * id ShipOffsets.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class OwnShipOffsetsViewModel : InstrumentOffsetAndDimensionsViewModel
    {
        public OwnShipOffsetsViewModel(IFormService formService)
            : base(formService, new XyzDimDataModel("OwnShip/Vessel/ShipOrigoX", "OwnShip/Vessel/ShipOrigoY", "OwnShip/Vessel/ShipOrigoZ", "OwnShip/Vessel/ShipLength", "OwnShip/Vessel/ShipWidth", "OwnShip/Vessel/ShipHeight"))
        {
            HelpId = "ShipOffsets";
        }
    }
}

/*
 * Offset-only view for the radar, bound to OwnShip/Vessel/RadarOffsetX,
 * OwnShip/Vessel/RadarOffsetY and OwnShip/Vessel/RadarOffsetZ, with the title Radar.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class RadarOffsetsViewModel : InstrumentOffsetsViewModel
    {
        public RadarOffsetsViewModel(IFormService formService)
            : base(formService, new XyzDataModel("OwnShip/Vessel/Radar"))
        {
            Title = "Radar";
        }
    }
}

/*
 * Offset-only view for the crane and winch, bound to the parameters
 * OwnShip/Vessel/CraneAndWinchOffsetX, OffsetY and OffsetZ, with the title CraneAndWinch.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class CraneAndWinchViewModel : InstrumentOffsetsViewModel
    {
        public CraneAndWinchViewModel(IFormService formService)
            : base(formService, new XyzDataModel("OwnShip/Vessel/CraneAndWinch"))
        {
            Title = "CraneAndWinch";
        }
    }
}

/*
 * Offset and rotation view for the SHH transducer, using parameters under OwnShip/SHH/Transducer
 * with the suffixes OffsetX to OffsetZ and AlphaX to AlphaZ.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class SHHOffsetsViewModel : InstrumentOffsetAndRotationViewModel
    {
        public SHHOffsetsViewModel(IFormService formService)
            : base(formService, new XyzRotDataModel("OwnShip/SHH/Transducer"))
        {
            Title = "SHH";
            HelpId = "SHHOffsets";
        }
    }
}

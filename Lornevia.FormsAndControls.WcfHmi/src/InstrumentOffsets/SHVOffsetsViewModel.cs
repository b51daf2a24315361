/*
 * Offset and rotation view for the SHV transducer, using parameters under OwnShip/SHV/Transducer
 * with the suffixes OffsetX to OffsetZ and AlphaX to AlphaZ.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class SHVOffsetsViewModel : InstrumentOffsetAndRotationViewModel
    {
        public SHVOffsetsViewModel(IFormService formService)
            : base(formService, new XyzRotDataModel("OwnShip/SHV/Transducer"))
        {
            Title = "SHV";
            HelpId = "SHVOffsets";
        }
    }
}

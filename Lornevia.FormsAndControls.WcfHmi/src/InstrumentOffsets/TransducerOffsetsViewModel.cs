/*
 * Offset and rotation view for a transducer, using parameters under OwnShip/SN_TS_H/Transducer
 * with the suffixes OffsetX to OffsetZ and AlphaX to AlphaZ.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    public class TransducerOffsetsViewModel : InstrumentOffsetAndRotationViewModel
    {
        public TransducerOffsetsViewModel(IFormService formService)
            : base(formService, new XyzRotDataModel("OwnShip/SN_TS_H/Transducer"))
        {
            Title = "Transducer_Generic";
        }
    }
}

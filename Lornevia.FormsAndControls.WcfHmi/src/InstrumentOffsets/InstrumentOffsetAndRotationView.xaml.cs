namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// The transducer offset and rotation page (InstrumentOffsetAndRotationViewModel: SHV, SHH, transducer).
    /// </summary>
    public partial class InstrumentOffsetAndRotationView
    {
        public InstrumentOffsetAndRotationView()
        {
            InitializeComponent();
        }
    }
}

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// The ship origin and size page (InstrumentOffsetAndDimensionsViewModel: own ship).
    /// </summary>
    public partial class InstrumentOffsetAndDimensionsView
    {
        public InstrumentOffsetAndDimensionsView()
        {
            InitializeComponent();
        }
    }
}

namespace Lornevia.FormsAndControls.WcfHmi.InstrumentOffsets
{
    /// <summary>
    /// The offset page of one instrument (InstrumentOffsetsViewModel: radar, sonar origo, crane and winch).
    /// </summary>
    public partial class InstrumentOffsetsView
    {
        public InstrumentOffsetsView()
        {
            InitializeComponent();
        }
    }
}

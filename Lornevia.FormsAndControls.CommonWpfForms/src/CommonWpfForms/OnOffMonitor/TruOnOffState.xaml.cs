namespace Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor
{
    /// <summary>
    /// The on/off lamp of one beamformer in the bottom bar; its DataContext is the beamformer's
    /// TruOnOffStateViewModel.
    /// </summary>
    public partial class TruOnOffState
    {
        public TruOnOffState()
        {
            InitializeComponent();
        }
    }
}

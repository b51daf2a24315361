using System.Windows.Controls;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    /// <summary>
    /// The single target detection dialog of an EK500 output, launched by EK500ElementViewModel.
    /// </summary>
    public partial class EK500EchoTraceFormControl : UserControl
    {
        public EK500EchoTraceFormControl()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    /// <summary>
    /// The range dialog of an echogram output, launched by EchogramElementViewModel.
    /// </summary>
    public partial class RangeFormControl : UserControl
    {
        public RangeFormControl()
        {
            InitializeComponent();
        }
    }
}

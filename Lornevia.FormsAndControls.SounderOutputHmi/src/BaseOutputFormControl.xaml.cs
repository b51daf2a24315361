using System.Windows.Controls;

namespace Lornevia.FormsAndControls.SounderOutputHmi
{
    /// <summary>
    /// The page of one output in the options dialog; its content binds to the output's view model.
    /// </summary>
    public partial class BaseOutputFormControl : UserControl
    {
        public BaseOutputFormControl()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF user control code-behind whose only logic is loading its markup-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lornevia.EchoSounderViews
{
    /// <summary>
    /// Interaction logic for ColourScaleForm.xaml
    /// </summary>
    public partial class ColourScaleForm : UserControl
    {
        public ColourScaleForm()
        {
            // Builds the elements declared in the markup; named elements stay null until this
            // call.
            InitializeComponent();
        }
    }
}

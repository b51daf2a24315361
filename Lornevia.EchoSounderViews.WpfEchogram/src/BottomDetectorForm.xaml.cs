/*
 * WPF user control with no logic of its own beyond loading its XAML-declared layout.
 */
using System.Windows.Controls;

namespace Lornevia.EchoSounderViews.WpfEchogram
{
    /// <summary>
    /// Interaction logic for BottomDetectorForm.xaml
    /// </summary>
    public partial class BottomDetectorForm : UserControl
    {
        public BottomDetectorForm()
        {
            // Named elements from the XAML stay null until this call returns.
            InitializeComponent();
        }
    }
}

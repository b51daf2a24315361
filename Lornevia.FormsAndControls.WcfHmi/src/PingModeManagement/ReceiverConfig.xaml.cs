/*
 * Hosts the XAML-defined receiver configuration view; the code-behind only loads that XAML.
 */
using System.Windows.Controls;

namespace Lornevia.FormsAndControls.WcfHmi.PingModeManagement
{
    /// <summary>
    /// Interaction logic for ReceiverConfig.xaml
    /// </summary>
    public partial class ReceiverConfig : UserControl
   {
        public ReceiverConfig()
        {
            InitializeComponent();
        }
    }
}

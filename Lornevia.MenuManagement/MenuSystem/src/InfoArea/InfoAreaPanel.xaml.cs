using System.Windows.Controls;

namespace Lornevia.MenuManagement.InfoArea
{
    /// <summary>
    /// Shows the readouts of an InfoArea menu item (its view model is InfoAreaPanelViewModel).
    /// </summary>
    public partial class InfoAreaPanel : UserControl
    {
        public InfoAreaPanel()
        {
            InitializeComponent();
        }
    }
}

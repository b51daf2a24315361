using System.Windows.Controls;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    /// <summary>
    /// The histogram page: the scale of the target histogram (TS, length or weight).
    /// </summary>
    public partial class HistogramForm : UserControl
    {
        public HistogramForm()
        {
            InitializeComponent();
        }
    }
}

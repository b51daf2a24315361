using System.Windows.Controls;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    /// <summary>
    /// The colour-scale page: the colour scale minimum of each TVG and the dynamic range.
    /// </summary>
    public partial class ColorScaleEkForm : UserControl
    {
        public ColorScaleEkForm()
        {
            InitializeComponent();
        }
    }
}

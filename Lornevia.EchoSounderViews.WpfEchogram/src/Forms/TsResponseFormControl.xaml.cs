using System.Windows.Controls;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    /// <summary>
    /// The page of the TS response colour-scale limits.
    /// </summary>
    public partial class TsResponseFormControl : UserControl
    {
        public TsResponseFormControl()
        {
            InitializeComponent();
        }
    }
}

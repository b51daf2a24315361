using System.Windows.Controls;

namespace Lornevia.EchoSounderViews.WpfEchogram.Forms
{
    /// <summary>
    /// The page of the volume-backscatter colour-scale limits.
    /// </summary>
    public partial class ScatteringVolumeFormControl : UserControl
    {
        public ScatteringVolumeFormControl()
        {
            InitializeComponent();
        }
    }
}

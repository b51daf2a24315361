namespace Lornevia.SensorIoManagement.SensorMMI.Navigation
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NavigationBase.xaml
    /// </summary>
    public partial class NavigationBase : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NavigationBase()
        {
            // Builds the XAML layout; its named controls stay null until this runs.
            InitializeComponent();
        }
    }
}

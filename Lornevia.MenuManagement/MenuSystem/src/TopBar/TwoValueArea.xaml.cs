using System.Windows;
using System.Windows.Controls;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// A top bar readout of two top line values, one above the other.
    /// </summary>
    public partial class TwoValueArea : UserControl, ITopBarValue
    {
        public TwoValueArea(TopLineValueParameter upperValue, TopLineValueParameter lowerValue, string valueName, Visibility visibility)
        {
            InitializeComponent();
            upper.DataContext = upperValue;
            lower.DataContext = lowerValue;
            ValueName = valueName;
            ValueVisibility = visibility;
        }

        public string ValueName { get; set; }

        /// <summary>
        /// Whether the readout is shown in the top bar.
        /// </summary>
        public Visibility ValueVisibility
        {
            get { return Visibility; }
            set { Visibility = value; }
        }
    }
}

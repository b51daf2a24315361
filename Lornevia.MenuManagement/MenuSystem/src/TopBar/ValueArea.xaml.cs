using System.Windows;
using System.Windows.Controls;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// A top bar readout: label, value and unit of one top line value.
    /// </summary>
    public partial class ValueArea : UserControl, ITopBarValue
    {
        public ValueArea(TopLineValueParameter value, string valueName, Visibility visibility)
        {
            InitializeComponent();
            DataContext = value;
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

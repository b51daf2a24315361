/*
 * Defines a WPF user control whose content comes wholly from its paired XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfForms
{
    /// <summary>
    /// Interaction logic for SelectLicenseSetup.xaml
    /// </summary>
    public partial class SelectLicenseSetup : UserControl
    {
        public SelectLicenseSetup()
        {
            // Builds the elements declared in XAML; named child fields stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}

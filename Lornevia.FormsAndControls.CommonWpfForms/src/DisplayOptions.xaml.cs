/*
 * Code-behind for an options window built on FormBase2: it takes its view model from the
 * DataContext set during InitializeComponent, shares it with the bottom-line area, and flags the
 * value list as changed when a check box is clicked. ValueItem holds one name, its translated
 * label and a visibility flag.
 */
using System.Windows;
using System.Windows.Controls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.FormsAndControls.CommonWpfControls;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// Interaction logic for DisplayOptions.xaml
    /// </summary>
    public partial class DisplayOptions : FormBase2
    {
        public DisplayOptions()
        {
            InitializeComponent();

            // Must follow InitializeComponent; a DataContext that is not an IFormViewModel throws
            // InvalidCastException here.
            this.ViewModel = (IFormViewModel)DataContext;
            formBottomLine.Content = this.ViewModel;


        }

        private void tabControl1_Loaded(object sender, RoutedEventArgs e)
        {
            TabControlHelper.AdjustToLargestTab(tabControl1);
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            ((DisplayOptionsViewModel)ViewModel).ValuesListChanged = true;
        }
    }

    #region Internal classes
    public class ValueItem
    {
        public bool     Visible         { get; set; }
        public string   Name            { get; set; }        
        public string   TranslatedName  { get; set; }

        public ValueItem(string name, string translatedName, bool visible)
        {
            Name            = name;
            Visible         = visible;
            TranslatedName  = translatedName;
        }

        /// <summary>
        /// Only the exact string "1" means visible; "0", "true" or null all give false.
        /// </summary>
        public ValueItem(string name, string translatedName, string visible):this(name, translatedName, "1" == visible)
        {
        }

        /// <summary>
        /// Returns the translated name so lists showing the item without a template display that
        /// label.
        /// </summary>
        public override string ToString()
        {
            return TranslatedName;
        }
    }  
    #endregion
}

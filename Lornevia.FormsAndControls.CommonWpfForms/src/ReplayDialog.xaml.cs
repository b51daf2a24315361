using System.Windows;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// The replay dialog; its view model is ReplayDialogViewModel, whose list edits take the list's
    /// selected entries.
    /// </summary>
    public partial class ReplayDialog : FormBase2
    {
        public ReplayDialog()
        {
            InitializeComponent();
            // Set after InitializeComponent, which creates formBottomLine; the bottom line gets
            // the same view model as its content.
            ViewModel = new ReplayDialogViewModel();
            formBottomLine.Content = ViewModel;
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            ((ReplayDialogViewModel)ViewModel).AddFile();
        }

        /// <summary>
        /// The list's own SelectedItems collection is passed; the view model reads the selection at
        /// the time of the click.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            ((ReplayDialogViewModel)ViewModel).RemoveFile(fileList.SelectedItems);
        }

        private void Up_Click(object sender, RoutedEventArgs e)
        {
            ((ReplayDialogViewModel)ViewModel).FileUp(fileList.SelectedItems);
        }

        private void Down_Click(object sender, RoutedEventArgs e)
        {
            ((ReplayDialogViewModel)ViewModel).FileDown(fileList.SelectedItems);
        }
    }
}

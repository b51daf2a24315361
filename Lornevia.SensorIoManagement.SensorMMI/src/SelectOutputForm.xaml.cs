/*
 * Sets up the form for choosing which outputs go to a port. It builds its view model from the port
 * and the output list and shows that view model in the bottom line. It also routes the list
 * selection changes and the add and remove button clicks to the view model's handlers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.SensorIoManagement.SensorMMI.PortManagementControl;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// Interaction logic for SelectOutputForm.xaml
    /// </summary>
    public partial class SelectOutputForm : FormBase2
    {
        public SelectOutputForm(IPortProxy port, List<OutputProxy> outputs)
        {
            InitializeComponent();
            ViewModel = new SelectOutputFormViewModel(port, outputs);
            formBottomLine.Content = ViewModel;

            // The casts rely on ViewModel still holding the SelectOutputFormViewModel assigned
            // above, so all four handlers act on that one instance.
            AvailableOutputList.SelectionChanged += new SelectionChangedEventHandler(((SelectOutputFormViewModel)ViewModel).AvOutputList_SelectionChanged);
            SelectedOutputs.SelectionChanged += new SelectionChangedEventHandler(((SelectOutputFormViewModel)ViewModel).SelectedOutputs_SelectionChanged);
            buttonAdd.Click += new RoutedEventHandler(((SelectOutputFormViewModel)ViewModel).addToPort_Click);
            buttonRemove.Click += new RoutedEventHandler(((SelectOutputFormViewModel)ViewModel).removeFromPort_Click);
        }

    }
}

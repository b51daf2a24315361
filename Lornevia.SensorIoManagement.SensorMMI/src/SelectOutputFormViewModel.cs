/*
 * Splits a shared list of outputs into those whose PortNo matches this port's name and all others,
 * and shows both groups as name lists. Each add or remove moves one output between the lists. The
 * two list boxes report their current selection through the SelectionChanged handlers. The click
 * handlers look up that name, change the output's PortNo and rebuild the port's Outputs string.
 * The output objects belong to the caller's list, so their PortNo changes take effect on those
 * objects directly.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Lornevia.FormsAndControls.CommonWpfControls.FormBase;
using Lornevia.SensorIoManagement.SensorMMI.PortManagementControl;

namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// Moves outputs onto one port and off it again: the outputs on the port are listed as
    /// selected, all others as available.
    /// </summary>
    public class SelectOutputFormViewModel : FormViewModel
    {
        private readonly IPortProxy _port;
        /// <summary>
        /// The caller's list instance, not a copy; Find searches it by output name.
        /// </summary>
        private readonly List<OutputProxy> _outputs;
        private readonly ObservableCollection<string> _availableOutputs = new ObservableCollection<string>();
        private readonly ObservableCollection<string> _selectedOutputs = new ObservableCollection<string>();
        /// <summary>
        /// The last name selected in each list box, or null when nothing is selected, because
        /// SelectedItem is read with 'as string'.
        /// </summary>
        private string _availableSelection;
        private string _selectedSelection;

        public SelectOutputFormViewModel(IPortProxy port, List<OutputProxy> outputs)
        {
            _port = port;
            _outputs = outputs;
            foreach (OutputProxy output in _outputs)
            {
                // Outputs on any other port, or on none, are listed as available.
                if (output.PortNo == _port.PortName)
                {
                    _selectedOutputs.Add(output.Output);
                }
                else
                {
                    _availableOutputs.Add(output.Output);
                }
            }
        }

        public string Title
        {
            get { return _port.TranslatedName; }
        }

        public ObservableCollection<string> AvailableOutputs
        {
            get { return _availableOutputs; }
        }

        public ObservableCollection<string> SelectedOutputs
        {
            get { return _selectedOutputs; }
        }

        internal void AvOutputList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _availableSelection = ((ListBox)sender).SelectedItem as string;
        }

        internal void SelectedOutputs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _selectedSelection = ((ListBox)sender).SelectedItem as string;
        }

        /// <summary>
        /// The selected available output is sent on this port.
        /// </summary>
        internal void addToPort_Click(object sender, RoutedEventArgs e)
        {
            OutputProxy output = Find(_availableSelection);
            if (output != null)
            {
                // Sets this port whatever the output was on before.
                output.PortNo = _port.PortName;
                _availableOutputs.Remove(output.Output);
                _selectedOutputs.Add(output.Output);
                UpdatePortOutputs();
            }
        }

        /// <summary>
        /// The selected output of this port is sent on no port.
        /// </summary>
        internal void removeFromPort_Click(object sender, RoutedEventArgs e)
        {
            OutputProxy output = Find(_selectedSelection);
            if (output != null)
            {
                // "None" marks an output that is sent on no port.
                output.PortNo = "None";
                _selectedOutputs.Remove(output.Output);
                _availableOutputs.Add(output.Output);
                UpdatePortOutputs();
            }
        }

        private OutputProxy Find(string name)
        {
            // With no selection, no search runs; otherwise the first output with that name is
            // returned, or null if none matches.
            return name == null ? null : _outputs.Find(o => o.Output == name);
        }

        private void UpdatePortOutputs()
        {
            // Example: selected ["GGA", "HDT"] gives "GGA,HDT"; an empty selection gives "-"
            // instead of an empty string.
            _port.Outputs = _selectedOutputs.Count > 0 ? string.Join(",", _selectedOutputs) : "-";
        }
    }
}

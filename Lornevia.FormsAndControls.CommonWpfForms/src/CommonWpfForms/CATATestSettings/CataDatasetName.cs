using System;
using System.ComponentModel;

namespace Lornevia.FormsAndControls.CommonWpfForms.CATATestSettings
{
    /// <summary>
    /// A dataset (fan) name with its check box for the tracker's ping usage; a change of the
    /// selection is reported through SelectionChanged.
    /// </summary>
    public class CataDatasetName : INotifyPropertyChanged
    {
        private bool _selected;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler SelectionChanged;

        public string Name { get; set; }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (_selected == value)
                {
                    return;
                }
                _selected = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Selected"));
                }
                if (SelectionChanged != null)
                {
                    SelectionChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}

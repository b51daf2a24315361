using System.ComponentModel;

namespace Lornevia.FormsAndControls
{
    /// <summary>
    /// A chart feature with its check box on the display options page.
    /// </summary>
    public class SelectableFeature : INotifyPropertyChanged
    {
        private string _name;
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name
        {
            get { return _name; }
            // Notifies on every set, even when the value is unchanged.
            set { _name = value; Notify("Name"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; Notify("IsSelected"); }
        }

        private void Notify(string propertyName)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}

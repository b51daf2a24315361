/*
 * Holds a named parameter's current value, with a default value and a menu-item update delegate.
 * Every assignment to CurrentValue raises PropertyChanged, so bound listeners can refresh.
 */
using System;
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class ActiveViewItem : INotifyPropertyChanged
    {
        public ActiveViewItem(string parameterName)
        {
            this.ParameterName = parameterName;
        }

        public string ParameterName { get; private set; }
        public MenuItemUpdatedDelegate EventHandler { get; set; }
        public object DefaultValue { get; set; }

        private object _currentValue;
        public object CurrentValue
        {
            get
            {
                return _currentValue;
            }
            set
            {
                _currentValue = value;
                // This fires on every assignment, even when the new value equals the old one.
                OnPropertyChanged("CurrentValue");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            // Copying to a local means a handler removed on another thread between the check and
            // the call cannot cause a null dereference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}

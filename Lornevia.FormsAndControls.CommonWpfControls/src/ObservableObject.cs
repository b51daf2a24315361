/*
 * Abstract base that raises PropertyChanged with a property name. VerifyPropertyName checks that
 * name against the object's public properties through TypeDescriptor. Because of the Conditional
 * attribute, calls to it are only compiled where DEBUG is defined.
 */
using System;
using System.ComponentModel;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        protected ObservableObject()
        {
        }

        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.DebuggerStepThrough]
        public void VerifyPropertyName( string propertyName )
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties( this )[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                // The private setter is never used here, so this is false unless a subclass
                // overrides it. In that case an unknown name does not throw.
                if (ThrowOnInvalidPropertyName)
                    throw new Exception( msg );
            }
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }
        #endregion

        protected virtual void OnPropertyChanged( string propertyName )
        {
            // The handler is copied first, so a subscriber removed after the check cannot cause a
            // null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                var args = new PropertyChangedEventArgs( propertyName );
                handler( this, args );
            }
        }
    }
}

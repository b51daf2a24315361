/*
 * Holds a value field's state, availability, value, limits and unit as plain properties for data
 * binding. Each setter stores the new value and then raises PropertyChanged with that property's
 * name. The setters do not compare the new value with the old one, so every assignment notifies
 * listeners, even when the value is the same. The setters do not depend on each other.
 */
namespace Lornevia.FormsAndControls.CommonWpfControls.Text
{
    using System.ComponentModel;
    using System.Windows;

    public class ValueFieldViewModel : INotifyPropertyChanged, IValueFieldViewModel
    {
        #region PropertyStatusChanged

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        public void RaisePropertyChanged(string propName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion PropertyStatusChanged

        #region ValueInfo

        /// <summary>
        /// ValueFieldState
        /// </summary>
        private ValueFieldState _valueFieldState = ValueFieldState.Ok;

        /// <inheritdoc />
        public ValueFieldState ValueFieldState
        {
            get
            {
                return _valueFieldState;
            }

            set
            {
                _valueFieldState = value;

                RaisePropertyChanged("ValueFieldState");
            }
        }

        #endregion ValueInfo

        #region ValueAvailability

        /// <summary>
        /// ValueAvailability
        /// </summary>
        private ValueAvailability _valueAvailability;

        /// <inheritdoc />
        public ValueAvailability ValueAvailability
        {
            get
            {
                return _valueAvailability;
            }

            set
            {
                // The backing field has no initializer, so it starts as NotMeasured, the enum's
                // first member.
                _valueAvailability = value;

                RaisePropertyChanged("ValueAvailability");
            }
        }

        #endregion ValueAvailability

        #region Value

        /// <summary>
        /// Value
        /// </summary>
        private double _value;

        /// <inheritdoc />
        public double Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;

                // The value is stored as given; nothing here compares it with MinValue or MaxValue
                // or changes ValueFieldState, so the state has to be set separately.
                RaisePropertyChanged("Value");
            }
        }

        #endregion Value

        #region MinValue

        /// <summary>
        /// MinValue
        /// </summary>
        private double _minValue = double.MinValue;

        /// <inheritdoc />
        public double MinValue
        {
            get
            {
                return _minValue;
            }

            set
            {
                // The limits start at double.MinValue and double.MaxValue, so every finite value
                // lies inside them until they are narrowed.
                _minValue = value;

                RaisePropertyChanged("MinValue");
            }
        }

        #endregion MinValue

        #region MaxValue

        /// <summary>
        /// MaxValue
        /// </summary>
        private double _maxValue = double.MaxValue;

        /// <inheritdoc />
        public double MaxValue
        {
            get
            {
                return _maxValue;
            }

            set
            {
                _maxValue = value;

                RaisePropertyChanged("MaxValue");
            }
        }

        #endregion MaxValue

        #region Unit

        /// <summary>
        /// Unit
        /// </summary>
        private string _unit = string.Empty;

        /// <inheritdoc />
        public string Unit
        {
            get
            {
                return _unit;
            }

            set
            {
                // The unit starts as an empty string, but a null assignment is stored as is.
                _unit = value;

                RaisePropertyChanged("Unit");
            }
        }

        #endregion Unit
    }
}

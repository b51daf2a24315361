/*
 * Wraps a double parameter so a form view model or form control view model can bind to it,
 * exposing the stored value as Value and a converted value as Value2. An Initialize overload
 * records the binding name and parent and subscribes to value-change events. A GetParameter
 * overload instead pulls the current value and its Minimum and Maximum attributes from a provider.
 * Writes through Value or Value2 raise property-changed notifications for both properties and flag
 * whichever parent was supplied. Attribute-change events refresh both limits and re-announce the
 * values.
 */
using System.ComponentModel;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;


namespace Lornevia.CommonAndInterfaces.Utility.Parameter.User
{
    /// <summary>
    /// This proxy implements logic for a double parameter.
    /// Conversion can be made by setting the Convert and ConvertBack members.
    ///
    /// - when the value is read through Value2 it is converted according to the Convert member.
    /// - and when a new value is entered through Value2 it is converted according to the ConvertBack member.
    ///
    /// By default Convert truncates to one decimal and ConvertBack leaves the value unchanged.
    ///
    /// The proxy distinguishes between a view and a user control.
    /// The initialize-method will be called either Initialize(string path, IFormViewModel parent, string bindingName). 
    /// Or Initialize(string path, IFormControlViewModel parent, string bindingName). 
    ///
    /// </summary>
    public class DoubleCombiParameterProxy : DoubleParameterProxy, INotifyPropertyChanged
    {
        /// <summary>
        /// The delegates are public fields and can be replaced after construction, but Value2,
        /// MinimumLimit2 and MaximumLimit2 call Convert without a null check, so it must stay
        /// non-null.
        /// </summary>
        public DoubleCombiParameterProxy()
        {
            Convert = new ConvertDelegate(Convert1Decimal);
            ConvertBack = new ConvertDelegate(UnityConvert);
        }

        public delegate double ConvertDelegate(double value);
        public delegate double LimitDelegate();

        private string _bindingName;
         IFormViewModel _parent;
         IFormControlViewModel _parent2;
        public ConvertDelegate Convert;
        public ConvertDelegate ConvertBack;
        /// <summary>
        /// Both borders are optional and are called again on every write through Value; Value2
        /// writes are not clamped by them.
        /// </summary>
        public LimitDelegate MaxBorder;
        public LimitDelegate MinBorder;


        public IParameterProxy Initialize(string path, IFormViewModel parent, string bindingName)
        {
            _bindingName = bindingName;
            _parent = parent;
            // Each call adds another subscription, so initializing the same proxy twice makes the
            // handler run twice per change.
            ValueChangeEvent += CombiParameterValueChangeEvent;
            return Initialize(path);
        }

        public IParameterProxy Initialize(string path, IFormControlViewModel parent, string bindingName)
        {
            _bindingName = bindingName;
            _parent2 = parent;
            ValueChangeEvent += CombiParameterValueChangeEvent;
            return Initialize(path);
        }

        /// <summary>
        /// Attribute changes copy Minimum and Maximum from the event, and the unboxing casts need
        /// those attributes to hold doubles. Any other kind of change only marks the parent as
        /// modified.
        /// </summary>
        void CombiParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Attribute)
            {
                MinimumLimit = (double)args.Attributes[ParamAttributes.Minimum].Value;
                RaisePropertyChanged("MinimumLimit");
                MaximumLimit = (double)args.Attributes[ParamAttributes.Maximum].Value;
                RaisePropertyChanged("MaximumLimit");
                RaisePropertyChanged("Value");
                RaisePropertyChanged("Value2");
            }

            else
            {
                // Only one parent field is set, depending on which overload was used, so the other
                // stays null and is skipped.
                if (_parent != null) _parent.ApplyIsEnabled = true;
                if (_parent2 != null) _parent2.HasChanges = true;
            }
        }

        public void GetParameter(string bindingName, IParameterProviderDN source, IFormViewModel parent)
        {
            _bindingName = bindingName;
            _parent = parent;

            if (source != null)
            {
              int retval;
              object val;
              source.GetParameter_r(_bindingName, out val, out retval);

              // A negative status from the value read leaves the value and both limits untouched.
              // On success the value is stored and announced before the limits are fetched.
              if (retval >= 0)
              {                                             
                SetValue((double)val);
                RaisePropertyChanged("Value");
                RaisePropertyChanged("Value2");
                 
                source.GetParameterAttribute_r(_bindingName, ParamAttributes.Minimum, out val, out retval);
                MinimumLimit = (double)val;
                RaisePropertyChanged("MinimumLimit");

                source.GetParameterAttribute_r(_bindingName, ParamAttributes.Maximum, out val, out retval);
                MaximumLimit = (double)val;
                RaisePropertyChanged("MaximumLimit");
              }
            }
        }

        /// <summary>
        /// Mirrors the view-model overload, but records the parent in _parent2, so later edits set
        /// HasChanges instead of ApplyIsEnabled.
        /// </summary>
        public void GetParameter(string bindingName, IParameterProviderDN source, IFormControlViewModel parent)
        {
            _bindingName = bindingName;
            _parent2 = parent;

            if (source != null)
            {
                int retval;
                object val;
                source.GetParameter_r(_bindingName, out val, out retval);

                if (retval >= 0)
                {
                    SetValue((double)val);
                    RaisePropertyChanged("Value");
                    RaisePropertyChanged("Value2");

                    source.GetParameterAttribute_r(_bindingName, ParamAttributes.Minimum, out val, out retval);
                    MinimumLimit = (double)val;
                    RaisePropertyChanged("MinimumLimit");

                    source.GetParameterAttribute_r(_bindingName, ParamAttributes.Maximum, out val, out retval);
                    MaximumLimit = (double)val;
                    RaisePropertyChanged("MaximumLimit");
                }
            }
        }

        public double Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                // MaxBorder is checked before MinBorder, so MinBorder wins if they conflict. For
                // example, with MaxBorder 10, MinBorder 20 and a write of 15, the value is first
                // lowered to 10 and then raised to 20.
                if (MaxBorder != null && MaxBorder() < value)
                    value = MaxBorder();
                if (MinBorder != null && MinBorder() > value)
                    value = MinBorder(); 

                SetValue(value);
                RaisePropertyChanged("Value");
                RaisePropertyChanged("Value2");
                if (_parent != null) _parent.ApplyIsEnabled = true;
                if (_parent2 != null) _parent2.HasChanges = true;
            }
        }
        public double Value2
        {
            get
            {

                // With the default Convert, a stored 2.57 reads as 2.5 and -2.57 reads as -2.5,
                // because the value is truncated toward zero rather than rounded.
                return Convert(GetValue());
            }
            set
            {
                // ConvertBack maps the display value back to storage. The default identity stores
                // it as entered, so a written 2.57 is kept but reads back through Value2 as 2.5.
                SetValue(ConvertBack(value));
                RaisePropertyChanged("Value");
                RaisePropertyChanged("Value2");
                if (_parent != null) _parent.ApplyIsEnabled = true;
                if (_parent2 != null) _parent2.HasChanges = true;
            }
        }

        /// <summary>
        /// The limits pass through the same Convert as Value2, so the displayed bounds use the same
        /// scale and truncation as the displayed value.
        /// </summary>
        public double MinimumLimit2
        {
            get
            {

                return Convert(MinimumLimit);
            }
        }
        public double MaximumLimit2
        {
            get
            {

                return Convert(MaximumLimit);
            }
        }
        public double MinimumLimit { get; set;}
        public double MaximumLimit { get; set; }

        private static double Convert1Decimal(double value)
        {
            // Scaling by 10, casting to int and dividing by 10.0 drops everything after the first
            // decimal, for example 7.99 becomes 79 and then 7.9.
            return  ((int)(value*10)/10.0 );
        }

        private static double UnityConvert(double value)
        {
            return value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propName));
            }
        }
    }

}

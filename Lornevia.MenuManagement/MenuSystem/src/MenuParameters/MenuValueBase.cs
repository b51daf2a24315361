/*
 * Holds the shared state and round trip of a typed menu value. SetValue starts a reply timer,
 * checks limits, stores the value and passes it to the data provider through
 * ConvertValueToServerSetType and Set. The provider's value change event stops the timer and
 * recomputes the value, default, disabled and attribute state. It raises OnMenuValueChanged only
 * when one of these changed. If no event arrives before the timer fires, the timeout raises
 * OnMenuValueChanged with IsTimeout true. Subclasses override the conversion, default, limit and
 * index hooks for their type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.MenuParameters
{
    public abstract class MenuValueBase<T> : IMenuValue<T>, IMenuValueEvent<T>, IMenuAttributes<T>
    {
        private IValueReceiverTimer _valueReceiverTimer;
        protected MenuAttributes<T> Attributes;
        protected IServiceProvider ServiceProvider;
        protected Dispatcher Dispatcher;
        /// <summary>
        /// Disabled values are kept as strings and matched against Value.ToString(), so they must
        /// use the same text form; for a bool that is "True" or "False".
        /// </summary>
        private readonly List<string> _disabledValues = new List<string>();

        public abstract void SetAttribute(string name, object value);

        public IMenuElementDataProvider<T> MenuElementDataProvider { get; set; }
 

        public MenuValueBase(IServiceProvider serviceProvider, Dispatcher dispatcher)
        {
            // A null dispatcher falls back to the WPF application's dispatcher when one exists;
            // otherwise Dispatcher stays null and is passed to the timer as is.
            if (dispatcher == null &&
                (Application.Current != null))
            {
                Dispatcher = Application.Current.Dispatcher;
            }
            else
            {
                Dispatcher = dispatcher;
            }    
            IsDisabledByValue = false;
            IsDefault = false;
            ServiceProvider = serviceProvider;

            ValueReceiverTimer = new ValueReceiverTimer(Dispatcher);
        }

        /// <summary>
        /// Must run after MenuElementDataProvider is assigned; MenuValue sets the provider first
        /// and then calls this.
        /// </summary>
        protected virtual void Initialize()
        {
            MenuElementDataProvider.ValueChangeEvent += MenuValueChangeEvent;
            MenuElementDataProvider.AttributeChangeEvent += ParameterAttributeChangeEvent;
        }

        internal IValueReceiverTimer ValueReceiverTimer
        {
            get { return _valueReceiverTimer; }
            // The handler is moved from the old timer to the new one, so a replaced timer no
            // longer raises timeouts into this value.
            set
            {
                if (_valueReceiverTimer != null)
                {
                    _valueReceiverTimer.OnReciveTimeout -= OnValueReciveTimeout;
                }
                _valueReceiverTimer = value;
                _valueReceiverTimer.OnReciveTimeout += OnValueReciveTimeout;
            }
        }

        private void OnValueReciveTimeout()
        {
            ReceiveTimeout();
        }

        private void ReceiveTimeout()
        {
            // A timeout raises the same change event as a value update. IsTimeout is already true
            // at that point, because the timer sets it before raising its event.
            if (OnMenuValueChanged != null)
            {
                OnMenuValueChanged(this);
            }
        }

        private void MenuValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            _valueReceiverTimer.Stop();
            // The timer is stopped even for a null value, so the timeout is cleared, but no state
            // changes and no event is raised.
            if (args.parameterValue == null)
            {
                return;
            }
            
            bool isUpdated = false;

            // Value is assigned first because IsDefaultValue receives the new value and
            // CheckForDisabledValues reads Value. Each hook compares against the previous
            // IsDefault or IsDisabledByValue before that is overwritten, and sets isUpdated on a
            // change.
            Value = ConvertFromServerValue(args.parameterValue, ref isUpdated);
            IsDefault = IsDefaultValue(Value, Attributes.DefaultValue, ref isUpdated);
            IsDisabledByValue = CheckForDisabledValues(ref isUpdated);
            
            Attributes.UpdateAttributes(args.Attributes, ref isUpdated);
            // The index search runs after the attributes are updated, so it uses the attribute
            // state from this event.
            Attributes.ValueList.SelectedIndex = FindIndex();

            if (isUpdated)
            {
                if (OnMenuValueChanged != null)
                {
                    OnMenuValueChanged(this);
                }
            }
        }

        protected void ParameterAttributeChangeEvent(object sender, AttributeChangeEventArgs args)
        {
            // Only SET_ATTRIBUTE changes are applied, and listeners are notified only when
            // UpdateAttribute reports a change.
            if((args.ChangeType == ChangeType.SET_ATTRIBUTE) && Attributes.UpdateAttribute(args.attributeName, args.attributeValue))
            {
                if (OnMenuValueChanged != null)
                {
                    OnMenuValueChanged(this);
                }
            }
        }
        public event MenuValueEventHandler<T> OnMenuValueChanged;

        public T Value { get; private set; }
        public T Step { get; set; }
        public bool IsTimeout { get { return (_valueReceiverTimer != null) && _valueReceiverTimer.IsTimeout; } }
        public T DefaultValue { get { return Attributes.DefaultValue; } }
        public T Command { get { return Attributes.Command; } }
        public bool IsManual { get { return Attributes.IsManual; } }
        public bool IsEnabled { get { return Attributes.IsEnabled; } }
        public bool IsLocked { get { return Attributes.IsLocked; } }
        public bool IsVisible { get { return Attributes.IsVisible; } }
        public bool IsBlinking { get { return Attributes.IsBlinking; } }
        public string TitleTail { get { return Attributes.TitleTail; } }
        public string ToolTip { get { return Attributes.ToolTip; } }
        public bool ApplyToAll { get { return Attributes.ApplyToAll; } }
        public bool HasValidationChanges { get { return Attributes.HasValidationChanges; } }
        public InputStatus InputStatus { get { return Attributes.InputStatus; } }
        public AngleType AngleType { get { return Attributes.AngleType; } }
        public bool IsDisabledByValue { get; private set; }
        public bool IsDefault { get; private set; }
        public IValueList ValueList { get { return Attributes.ValueList; } }
        public AutoAttribute AutoListItem { get { return Attributes.AutoListItem; } }

        public T Minimum
        {
            get { return Attributes.Minimum; }
            set { Attributes.Minimum = value; }
        }

        public T Maximum
        {
            get { return Attributes.Maximum; }
            set { Attributes.Maximum = value; }
        }

        /// <summary>
        /// The base hooks are neutral: never default, default(T) from conversion, no limits and no
        /// list index.
        /// </summary>
        protected virtual bool IsDefaultValue(T newValue, T defaultValue, ref bool isUpdated)
        {
            return false;
        }

        protected virtual void ConvertValueToServerSetType(T newValue)
        {
            Set(newValue);
        }

        protected virtual T ConvertFromServerValue(object value, ref bool isUpdated)
        {
            return default(T);
        }

        protected virtual bool CheckLimits(T newValue)
        {
            return true;
        }
         
        protected virtual void Set(T value)
        {
            MenuElementDataProvider.Set(value);
        }

        private bool CheckForDisabledValues(ref bool isUpdated)
        {
            // For example, disabled="0;5" with an int Value of 5 gives "5", which matches, so the
            // value is disabled.
            bool isDisabled = _disabledValues.Any(disabledValue => (disabledValue == Value.ToString()));
            if (isDisabled != IsDisabledByValue)
            {
                isUpdated = true;
            }

            return isDisabled;
        }

        protected virtual int? FindIndex()
        {
            return null;
        }

        public virtual void Load(System.Xml.XmlNode parameterNode)
        {
            // The attribute is split on ';' and appended, so calling Load again adds to the
            // existing list. An entry such as "a;;b" also adds an empty string.
            BuildDisabledValuesList(XmlUtilities.GetXmlAttribute(parameterNode, "disabled"));
        }

        private void BuildDisabledValuesList(string disabledValues)
        {
            if (!string.IsNullOrEmpty(disabledValues))
            {
                _disabledValues.AddRange(disabledValues.Split(';'));
            }
        }

        public bool SetValue(T newValue)
        {
            // The timer starts even when the limit check fails and nothing is sent, so a rejected
            // value can still end in a timeout unless a provider event stops the timer.
            _valueReceiverTimer.Start();
            if (CheckLimits(newValue))
            {
                // Value is set locally before the provider is told, so readers see the new value
                // while the server reply is pending.
                Value = newValue;
                ConvertValueToServerSetType(newValue);
                return true;
            }
            return false;
        }

    }
}

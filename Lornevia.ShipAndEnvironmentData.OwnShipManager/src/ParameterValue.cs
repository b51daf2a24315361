/*
 * Keeps one typed parameter value together with its limits, a manual override and an optional
 * history, and mirrors them onto an attached ParameterBase once one is set. Incoming sensor data
 * enters through DataReceived, which sets Timestamp before Value. Value then validates the value,
 * pushes it to ParameterBase, and either calls the virtual TimedUpdate or raises
 * OnParameterValueChanged. The double, int, string and double-array subclasses create their
 * concrete parameter object in their constructors, supply the range check and create their history
 * store. The double, string and double-array ones also feed changes made on that object back
 * through UpdateLocal. While IsManual is true, incoming data and history writes are skipped and
 * ManualValue drives Value.
 */
using System;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.ShipAndEnvironmentData.OwnShipManager.Telegrams;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// State lives in two places: once ParameterBase is attached, ManualValue, MinValue, MaxValue
    /// and DefaultValue read their values back from its attributes, so the local fields are only
    /// the fallback while it is null.
    /// </summary>
    public class ParameterValue<T> : IParameterValue<T>
    {
        /// <summary>
        /// Written by the Value setter after validation, and by UpdateLocal and ForceUpdateLocal
        /// without validation.
        /// </summary>
        private T _value;
        private T _manualValue;

        private InputStatus _inputStatus;

        /// <summary>
        /// History is only written or read when UseHistory is true and a store exists; the base
        /// class never creates one, the subclass HistorySettings overrides do.
        /// </summary>
        protected IParameterValueHistory<T> ParameterValueHistory;
        protected bool UseHistory;
        /// <summary>
        /// Capacity used when a history store is recreated; stays 100 until HistorySettings
        /// replaces it.
        /// </summary>
        protected int NoOfHistoryValues = 100;

        private bool _isManual;

        /// <summary>
        /// Set just before IsManual is pushed to ParameterBase, so that the AttributeChanged echo
        /// of that push is recognised as self-made and not applied again; the handler clears it.
        /// </summary>
        private bool _isManualSetInternal;
        private ulong _timestamp;

        /// <summary>
        /// Runs the IsManual setter while ParameterBase is still null, so it only raises
        /// IsManualChanged, which can have no subscribers yet at this point.
        /// </summary>
        public ParameterValue()
        {
            IsManual = false;
        }

        public ParameterValue(string name) : this()
        {
            Name = name;
        }

        /// <summary>
        /// MinValue and MaxValue are assigned before Value, so the initial value is checked by the
        /// (possibly overridden) ValidValue against them; an out-of-range initial value is dropped
        /// and Value keeps default(T). ParameterBase is still null here, so nothing is mirrored.
        /// </summary>
        public ParameterValue(string name, string description, T initialValue, T minValue, T maxValue, T defaultValue) 
            : this(name)
        {
            Description = description;
            InitialValue = initialValue;
            MinValue = minValue;
            MaxValue = maxValue;
            DefaultValue = defaultValue;
            Value = initialValue;

        }

        public event OnParameterValueChangedEventHandler OnParameterValueChanged;
        public event OnParameterAttributeChanged<bool> IsManualChanged;

        public string Name { get; set; }
        public string Description { get; set; }

        public bool IsManual
        {
            get { return _isManual; }
            set
            {
                _isManual = value;
                
                if (ParameterBase != null)
                {
                    _isManualSetInternal = true;
                    ParameterBase.AddAttribute(ParameterText.ParamAttributes.IsManual, _isManual);
                    
                    if (_isManual)
                    {
                        // Switching on pushes the manual value with timestamp 0 and then routes it
                        // through Value, which validates it and raises OnParameterValueChanged
                        // because IsManual is already true.
                        ParameterBase.SetValue(ManualValue, 0);
                        Value = ManualValue;
                    }
                    else
                    {
                        // Switching off clears the provider value to 0 and resets InputStatus; the
                        // local Value keeps the manual value until the next accepted update.
                        ParameterBase.SetValue(0, 0);
                        InputStatus = InputStatus.None; // Set InputStatus to none when manual is toggled off.
                    }
                }

                // Raised on every assignment, also when the flag did not change and when no
                // ParameterBase is attached.
                var handler = IsManualChanged;
                if (handler != null)
                {
                    handler(_isManual);
                }
            }
        }

        public InputStatus InputStatus
        {
            get { return _inputStatus; }
            set
            {
                _inputStatus = value;

                if (ParameterBase != null)
                {
                    ParameterBase.SetAttribute("InputStatus", _inputStatus);
                }
            }
        }

        public ulong Timestamp
        {
            get { return _timestamp; }
            set
            {
                // A timestamp of 0 is ignored, so the last non-zero one is kept; an unchanged
                // value is not re-sent to ParameterBase. UpdateLocal writes the field directly and
                // bypasses both checks.
                if (value > 0)
                {
                    if (value != _timestamp)
                    {
                        _timestamp = value;
                        if (ParameterBase != null)
                        {
                            ParameterBase.TimeStamp = value;
                        }
                    }
                }
            }
        }

        private ParameterBase _parameterBase;
        public ParameterBase ParameterBase
        {
            // Attaching pushes the current local InputStatus, IsManual and ManualValue onto the
            // new object and subscribes to its attribute changes; the subclass constructors assign
            // it.
            internal set
            {
                _parameterBase = value;
                if (_parameterBase != null)
                {
                    _parameterBase.SetAttribute("InputStatus", InputStatus);
                    _parameterBase.SetAttribute(ParameterText.ParamAttributes.IsManual, IsManual);
                    _parameterBase.SetAttribute("ManualValue", _manualValue);
                    _parameterBase.AttributeChanged += ParameterBaseAttributeChanged;
                }
            }
            get { return _parameterBase; }
        }

        /// <summary>
        /// Only the IsManual attribute is handled. A change made elsewhere on ParameterBase is
        /// applied through the IsManual setter, which pushes it back with the flag set; the flag is
        /// cleared afterwards in either case so the next outside change is applied again.
        /// </summary>
        private void ParameterBaseAttributeChanged(string attributeName, object attributeValue)
        {
            if (attributeName == ParameterText.ParamAttributes.IsManual)
            {
                if (_isManualSetInternal == false)
                {
                    // To only change IsManual on de Provider done, not on the ParameterBase not it will cause multi-sync that slow down a replay.
                    IsManual = (bool)attributeValue;
                }
                _isManualSetInternal = false;
            }
        }

        /// <summary>
        /// Returns null here; the typed subclasses re-run Initialize on their parameter object with
        /// the current property values.
        /// </summary>
        public virtual ParameterBase InitializeParameter()
        {
            return null;
        }

        /// <summary>
        /// Only records history, and only when history is on, a store exists and the value is not
        /// manual. Value calls this after pushing to ParameterBase; the double, string and array
        /// subclasses replace it with UpdateLocal plus a forward to their parameter object.
        /// </summary>
        public virtual void TimedUpdate(T value, ulong time)
        {
            if (UseHistory)
            {
                if (ParameterValueHistory != null)
                {
                    if (IsManual == false)
                    {
                        ParameterValueHistory.AddValue(value, time);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing while no ParameterBase is attached.
        /// </summary>
        public void AddAttribute(string name, object value)
        {
            if (ParameterBase != null)
            {
                ParameterBase.AddAttribute(name, value);
            }
        }

        public int Priority { get; set; }

        /// <summary>
        /// Returns the type argument T rather than the runtime type; because it hides
        /// object.GetType, a call through an object reference still reaches object.GetType.
        /// </summary>
        public Type GetType()
        {
            return typeof (T);
        }

        public string TelegramType { get; set; }

        private ITelegramValue<T> _telegramValue;

        /// <summary>
        /// Writes value and time straight into the fields, bypassing ValidValue, the Timestamp zero
        /// check and ParameterBase; used for values that come from ParameterBase or that the caller
        /// forwards to it. Records history unless manual and raises both OnParameterValueChanged
        /// and ValueChanged.
        /// </summary>
        protected void UpdateLocal(T value, ulong time)
        {
            _value = value;
            _timestamp = time;
            if (UseHistory)
            {
                if (ParameterValueHistory != null)
                {
                    if (IsManual == false)
                    {
                        ParameterValueHistory.AddValue(value, time);
                    }
                }
            }
            if (OnParameterValueChanged != null) OnParameterValueChanged(this);
            if (ValueChanged != null)
            {
                ValueChanged(value, time);
            }

        }

        /// <summary>
        /// Same steps as UpdateLocal but callable from outside: no validation, nothing pushed to
        /// ParameterBase, and history still skipped while manual.
        /// </summary>
        public void ForceUpdateLocal(T value, ulong time)
        {
            _value = value;
            _timestamp = time;
            if (UseHistory)
            {
                if (ParameterValueHistory != null)
                {
                    if (IsManual == false)
                    {
                        ParameterValueHistory.AddValue(value, time);
                    }
                }
            }
            if (OnParameterValueChanged != null) OnParameterValueChanged(this);
            if (ValueChanged != null) { ValueChanged(value, time); }
        }


        public T ManualValue
        {
            set
            {
                // Always stored and mirrored as an attribute; it only becomes Value while IsManual
                // is true, and then still has to pass ValidValue.
                _manualValue = value;
                if (ParameterBase != null)
                {
                    ParameterBase.SetAttribute("ManualValue", value);
                }
                if (IsManual)
                {
                    Value = value;
                }
            }
            get
            {
                // With a ParameterBase attached, its attribute is the source of truth and
                // overwrites the cached field on every read.
                if (ParameterBase != null)
                {
                    object o;
                    ParameterBase.GetAttribute("ManualValue", out o);
                    _manualValue = (T) o;
                }
                return _manualValue;
            }
        }

        public T Value
        {
            get { return _value; }
            // An invalid value is dropped without notice. A valid one is pushed to ParameterBase
            // with the current Timestamp, so callers set Timestamp first.
            set
            {
                if (ValidValue(value))
                {
                    _value = value;

                    if (ParameterBase != null)
                    {
                        ParameterBase.SetValue(_value, Timestamp);
                    }

                    // In automatic mode with a ParameterBase, TimedUpdate handles history and
                    // notification. Without one, only OnParameterValueChanged is raised, not
                    // ValueChanged. In manual mode nothing goes into history.
                    if (IsManual == false)
                    {
                        if (ParameterBase != null)
                        {
                            TimedUpdate(_value, Timestamp);
                        }
                        else
                        {
                            if (OnParameterValueChanged != null) OnParameterValueChanged(this);
                        }
                    }
                    else
                    {
                        if (OnParameterValueChanged != null) OnParameterValueChanged(this);
                    }
                }
            }
        }

        public T InitialValue { get; set; }

        private T _minValue;
        public T MinValue
        {
            get
            {
                // Limits are read back from the ParameterBase attributes and cast to T, so a
                // change made there also changes what ValidValue checks.
                if (ParameterBase != null)
                {
                    object o;
                    ParameterBase.GetAttribute(ParameterText.ParamAttributes.Minimum, out o);
                    return (T) o;
                }
                return _minValue;
            }
            set
            {
                _minValue = value;
                if (ParameterBase != null)
                {
                    ParameterBase.SetAttribute(ParameterText.ParamAttributes.Minimum, value);
                }
            }
        }

        private T _maxValue;
        public T MaxValue
        {
            get
            {
                if (ParameterBase != null)
                {
                    object o;
                    ParameterBase.GetAttribute(ParameterText.ParamAttributes.Maximum, out o);
                    return (T)o;
                }
                return _maxValue;
            }
            set
            {
                _maxValue = value;
                if (ParameterBase != null)
                {
                    ParameterBase.SetAttribute(ParameterText.ParamAttributes.Maximum, value);
                }
            }
        }

        private T _defaultValue;
        public T DefaultValue
        {
            get
            {
                if (ParameterBase != null)
                {
                    object o;
                    ParameterBase.GetAttribute(ParameterText.ParamAttributes.Default, out o);
                    return (T)o;
                }
                return _defaultValue;
            }
            set
            {
                _defaultValue = value;
                if (ParameterBase != null)
                {
                    ParameterBase.SetAttribute(ParameterText.ParamAttributes.Default, value);
                }
            }
        }

        /// <summary>
        /// Returns the current value whatever the time; subclasses look the time up in history when
        /// it is on and the value is not manual.
        /// </summary>
        public virtual T ValueByTime(ulong time)
        {
            return Value;
        }

        public bool IsReplay
        {
            // Write-only; forwarded to the history store and ignored when there is none.
            set
            {
                if (ParameterValueHistory != null)
                {
                    ParameterValueHistory.IsReplay = value;
                }
            }
        }

        /// <summary>
        /// Ignored while manual. For example, DataReceived(12.5, 1000) on a DoubleParameterValue
        /// with range 0..360 sets Timestamp to 1000, passes ValidValue and calls SetValue(12.5,
        /// 1000). TimedUpdate then runs UpdateLocal (history and events) and forwards the value to
        /// the DoubleParameter.
        /// </summary>
        public virtual void DataReceived(T value, ulong time)
        {
            if (IsManual == false)
            {
                Timestamp = time;
                Value = value;
            }
        }

        public void DataReceived(ITelegramValue<T> telegramValue)
        {
            // Remembers the telegram value and then takes the ordinary DataReceived path.
            _telegramValue = telegramValue;
            DataReceived(telegramValue.Value, telegramValue.Timestamp);
        }

        /// <summary>
        /// Unlike DataReceived, only UnCorrectedBestValue and Timestamp follow the telegram; Value,
        /// validation, history and change events are not touched.
        /// </summary>
        public void DataReceived2(ITelegramValue<T> telegramValue)
        {
            _telegramValue = telegramValue;
            if (IsManual == false)
            {
                Timestamp = telegramValue.Timestamp;
                UnCorrectedBestValue = telegramValue.Value;
            }
        }

        /// <summary>
        /// Only stores the flags; the subclass overrides create the store first when enabling.
        /// Turning history off keeps any existing store, but UseHistory then stops every use of it.
        /// </summary>
        public virtual void HistorySettings(bool useHistory, int noOfHistoryValues)
        {
            UseHistory = useHistory;
            NoOfHistoryValues = noOfHistoryValues;
        }

        public T UnCorrectedBestValue { get; set; }

        public event ValueChangedHandler<T> ValueChanged;

        /// <summary>
        /// Accepts every value; subclasses narrow it.
        /// </summary>
        protected virtual bool ValidValue(T value)
        {
            return true;
        }

    }

    /// <summary>
    /// Backed by a DoubleParameter whose value changes are fed back through UpdateLocal after
    /// filtering them against the current value and timestamp.
    /// </summary>
    public class DoubleParameterValue : ParameterValue<double>
    {
        public DoubleParameterValue(string name) : base(name)
        {
            ParameterBase = new DoubleParameter();
            ((DoubleParameter)ParameterBase).ParameterValueChanged += DoubleParameterValueParameterValueChanged;
        }

        public DoubleParameterValue(string name, string description, double initialValue, double minValue, double maxValue, double defaultValue) 
            : base(name, description, initialValue,minValue,maxValue,defaultValue)
        {
            // The base constructor has already stored the fields without a ParameterBase; the new
            // DoubleParameter is then initialised with the same arguments.
            ParameterBase = new DoubleParameter();
            ((DoubleParameter)ParameterBase).Initialize(name, description, initialValue, minValue, maxValue, defaultValue);
            ((DoubleParameter)ParameterBase).ParameterValueChanged += DoubleParameterValueParameterValueChanged;
        }


        public override ParameterBase InitializeParameter()
        {
            var doubleParameter = ParameterBase as DoubleParameter;
            if (doubleParameter != null)
            {
                return doubleParameter.Initialize(Name, Description, InitialValue, MinValue, MaxValue, DefaultValue);
            }
            return null;
        }

        /// <summary>
        /// Does not call base.TimedUpdate because UpdateLocal already records history; local state
        /// and events are updated before the DoubleParameter sees the value.
        /// </summary>
        public override void TimedUpdate(double value, ulong time)
        {
            if (IsManual == false)
            {
                UpdateLocal(value, time);
                var doubleParameter = ParameterBase as DoubleParameter;
                if (doubleParameter != null)
                {
                    doubleParameter.TimedUpdate(value, time);
                }
            }
            
        }

        private void DoubleParameterValueParameterValueChanged(DoubleParameter sender,
            ParameterValueChangedEventArgs<double> args)
        {
            // Drops notifications that match the current value within EPSILON and carry the same
            // timestamp, which is how an echo of this wrapper's own SetValue looks. With Value 5.0
            // at 100, 5.0 at 100 is ignored, while 5.0 at 101 or 5.1 at 100 is taken.
            if (Math.Abs(Value - args.Value) > EPSILON || sender.TimeStamp != Timestamp)
            {
                UpdateLocal(args.Value, sender.TimeStamp);
                if (IsManual)
                {
                    // In manual mode the received value also becomes ManualValue, which pushes the
                    // attribute and reassigns Value; if that raises another change with the same
                    // value and timestamp, the filter above drops it.
                    ManualValue = Value;
                }
            }
        }

        public override double ValueByTime(ulong time)
        {
            if (UseHistory)
            {
                if (ParameterValueHistory != null)
                {
                    if (IsManual == false)
                    {
                        return ParameterValueHistory.ValueByTime(time);
                    }
                }
            }
            return base.ValueByTime(time);
        }

        public override void HistorySettings(bool useHistory, int noOfHistoryValues)
        {
            if (useHistory)
            {
                // Every call with useHistory true replaces the store, so values recorded earlier
                // are discarded.
                ParameterValueHistory = new DoubleParameterValueHistory(noOfHistoryValues);
            }
            base.HistorySettings(useHistory, noOfHistoryValues);
        }

        /// <summary>
        /// Tolerance for comparing doubles in the echo filter and the range check.
        /// </summary>
        private const double EPSILON = 0.000000000001;

        protected override bool ValidValue(double value)
        {
            // Equal limits (within EPSILON) mean no range, so any value passes; otherwise the
            // range is inclusive. With limits 0 and 360, the values 0 and 360 pass and 360.5 is
            // dropped; NaN fails both comparisons and is dropped unless the limits are equal.
            return Math.Abs(MaxValue - MinValue) < EPSILON || (value >= MinValue && value <= MaxValue);
        }

        /// <summary>
        /// Empties recorded history by creating a fresh store of NoOfHistoryValues; does nothing
        /// when history is off.
        /// </summary>
        public void ResetHistory()
        {
            if (UseHistory)
            {
                ParameterValueHistory = new DoubleParameterValueHistory(NoOfHistoryValues);
            }
        }
    }

    /// <summary>
    /// No handler is attached to the IntParameter, so changes made on it are not pulled back into
    /// this wrapper.
    /// </summary>
    public class IntParameterValue : ParameterValue<int>
    {
        public IntParameterValue(string name) : base(name)
        {
            ParameterBase = new IntParameter();
        }

        public IntParameterValue(string name, string description, int initialValue, int minValue, int maxValue, int defaultValue) 
            : base(name, description, initialValue, minValue, maxValue, defaultValue)
        {
            ParameterBase = new IntParameter();
            ((IntParameter)ParameterBase).Initialize(name, description, initialValue, minValue, maxValue, defaultValue);
        }

        public override ParameterBase InitializeParameter()
        {
            var intParameter = ParameterBase as IntParameter;
            if (intParameter != null)
            {
                return intParameter.Initialize(Name, Description, InitialValue, MinValue, MaxValue, DefaultValue);
            }
            return null;
        }

        /// <summary>
        /// Forwards to the IntParameter and then lets the base record history; it does not call
        /// UpdateLocal, so this path raises neither OnParameterValueChanged nor ValueChanged.
        /// </summary>
        public override void TimedUpdate(int value, ulong time)
        {
            if (IsManual == false)
            {
                var intParameter = ParameterBase as IntParameter;
                if (intParameter != null)
                {
                    intParameter.TimedUpdate(value, time);
                }
                base.TimedUpdate(value, time);
            }
        }

        public override int ValueByTime(ulong time)
        {
            if (UseHistory)
            {
                if (ParameterValueHistory != null)
                {
                    if (IsManual == false)
                    {
                        return ParameterValueHistory.ValueByTime(time);
                    }
                }
            }
            return base.ValueByTime(time);
        }

        public override void HistorySettings(bool useHistory, int noOfHistoryValues)
        {
            if (useHistory)
            {
                ParameterValueHistory = new IntParameterValueHistory(noOfHistoryValues);
            }
            base.HistorySettings(useHistory, noOfHistoryValues);
        }

        protected override bool ValidValue(int value)
        {
            // Equal limits mean unrestricted; otherwise inclusive, so with limits 1 and 10 the
            // value 10 passes and 11 is dropped.
            return MinValue == MaxValue || (value >= MinValue && value <= MaxValue);
        }
    }

    public class StringParameterValue : ParameterValue<string>
    {
        public StringParameterValue(string name) : base(name)
        {
            ParameterBase = new StringParameter();
            ((StringParameter)ParameterBase).ParameterValueChanged += StringParameterValueParameterValueChanged;
        }

        /// <summary>
        /// Strings carry no range, so the limits and default are empty strings.
        /// </summary>
        public StringParameterValue(string name, string description, string initialValue) 
            : base(name, description, initialValue, String.Empty, String.Empty, String.Empty)
        {
            ParameterBase = new StringParameter();
            ((StringParameter)ParameterBase).Initialize(name, description, initialValue);
            ((StringParameter)ParameterBase).ParameterValueChanged += StringParameterValueParameterValueChanged;
        }

        public override ParameterBase InitializeParameter()
        {
            var stringParameter = ParameterBase as StringParameter;
            if (stringParameter != null)
            {
                return stringParameter.Initialize(Name, Description, InitialValue);
            }
            return null;
        }

        public override void TimedUpdate(string value, ulong time)
        {
            if (IsManual == false)
            {
                UpdateLocal(value, time);
                var stringParameter = ParameterBase as StringParameter;
                if (stringParameter != null)
                {
                    stringParameter.TimedUpdate(value, time);
                }
            }
        }

        /// <summary>
        /// No echo filter: every notification from the StringParameter runs UpdateLocal and raises
        /// both events again.
        /// </summary>
        private void StringParameterValueParameterValueChanged(StringParameter sender, 
            ParameterValueChangedEventArgs<string> args)
        {
            UpdateLocal(args.Value, sender.TimeStamp);
            if (IsManual)
            {
                ManualValue = Value;
            }
        }

        public override string ValueByTime(ulong time)
        {
            if (UseHistory)
            {
                if (ParameterValueHistory != null)
                {
                    if (IsManual == false)
                    {
                        return ParameterValueHistory.ValueByTime(time);
                    }
                }
            }
            return base.ValueByTime(time);
        }

        public override void HistorySettings(bool useHistory, int noOfHistoryValues)
        {
            if (useHistory)
            {
                ParameterValueHistory = new StringParameterValueHistory(noOfHistoryValues);
            }
            base.HistorySettings(useHistory, noOfHistoryValues);
        }

        protected override bool ValidValue(string value)
        {
            // Only null or empty strings are rejected, so an empty initial value leaves Value
            // null; the empty limits are never checked.
            return !String.IsNullOrEmpty(value);
        }
    }

    public class DoubleArrayParameterValue : ParameterValue<double[]>
    {
        /// <summary>
        /// No range applies, so the limits and default are null; ValidValue only rejects null.
        /// </summary>
        public DoubleArrayParameterValue(string name, string description, double[] initialValue) 
            : base(name, description, initialValue, null, null, null)
        {
            ParameterBase = new DoubleArrayParameter();
            ((DoubleArrayParameter) ParameterBase).Initialize(name, description, initialValue);
            ((DoubleArrayParameter)ParameterBase).ParameterValueChanged += DoubleArrayParameterValueParameterValueChanged;
        }

        public override ParameterBase InitializeParameter()
        {
            var doubleArrayParameter = ParameterBase as DoubleArrayParameter;
            if (doubleArrayParameter != null)
            {
                return doubleArrayParameter.Initialize(Name, Description, InitialValue);
            }
            return null;
        }

        public override void TimedUpdate(double[] value, ulong time)
        {
            if (IsManual == false)
            {
                UpdateLocal(value, time);
                var doubleArrayParameter = ParameterBase as DoubleArrayParameter;
                if (doubleArrayParameter != null)
                {
                    doubleArrayParameter.TimedUpdate(value, time);
                }
            }

        }

        private void DoubleArrayParameterValueParameterValueChanged(DoubleArrayParameter sender,
            ParameterValueChangedEventArgs<double[]> args)
        {
            // Notifications are ignored in manual mode; otherwise the array is taken without
            // comparing it to the current one.
            if (IsManual == false)
            {
                UpdateLocal(args.Value, sender.TimeStamp);
                if (IsManual)
                {
                    ManualValue = Value;
                }
                InputStatus = InputStatus.Auto; // Set InputStatus to Auto after telegram update
            }
        }

        protected override bool ValidValue(double[] value)
        {
            return value != null;
        }
    }
}

/*
 * Connects an internal menu value (IMenuValue<T>) with what the UI shows, in both directions.
 * Incoming changes arrive at OnMenuValueChanged, which Initialize subscribes. UpdateNewValue then
 * copies the flags, rebuilds the list items, turns the value into DisplayValue, ValueText and
 * Unit, and raises OnMenuDisplayValueChanged as Remote. Edits from Increment, Decrement, SetIndex
 * and DoCommand go through SetValue, which stores the converted value in MenuValue and raises the
 * same event as Local. Most conversions are virtual identity hooks for derived classes. MenuValue
 * is never assigned in this class, so a derived class supplies it and calls Initialize before any
 * events arrive.
 */
using System;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// Turns a menu value into display text, unit, list items and selection. It also forwards user
    /// edits back as internal values.
    /// </summary>
    public class MenuDisplayValue<T> :IMenuDisplayValue, IMenuDisplayValueEvent, ILanguageUser
    {
        
        /// <summary>
        /// Optional. Every use checks for null and falls back to the untranslated text.
        /// </summary>
        protected ILanguageManager LanguageManager;

        protected IMenuValue<T> MenuValue;
        /// <summary>
        /// Copied from each incoming value event.
        /// </summary>
        protected AngleType AngleType;
        /// <summary>
        /// Last value in display units. Increment and Decrement step from it.
        /// </summary>
        protected T DisplayValue { get; set; }
        public string ValueText { get; private set; }
        /// <summary>
        /// Built by the ConvertToText hook. OnLanguageChanged uses it as the translation key for
        /// string values.
        /// </summary>
        public string InternalValueText { get; private set; }
        public string Unit { get; private set; }
        public IMenuDisplayValueItems ValueItems { get; protected set; }
        /// <summary>
        /// -1 means no list entry is selected.
        /// </summary>
        public int SelectedIndex { get; protected set; }
        public bool IsManual { get; private set; }
        public bool IsEnabled { get; private set; }
        public bool IsVisible { get; set; }
        public bool IsDefault { get; private set; }
        public bool ApplyToAll { get; set; }
        public bool IsBlinking { get; set; }
        public bool IsTimeout { get; private set; }
        public bool CanClose { get; private set; }
        public bool ChangeSign { get; private set; }

        public event MenuDisplayValueEventHandler OnMenuDisplayValueChanged;
        public PlusMinusState PlusMinusState { get; protected set; }
        public InputStatus InputStatus { get; private set; }
        public string TitleTail { get; set; }
        public string ToolTip { get; set; }
        /// <summary>
        /// Supplies the step, factor, unit, command, sign flag and substitute list read from the
        /// button XML in Load.
        /// </summary>
        protected IButtonXmlNodeDecoder<T> XmlNodeDecoder = new ButtonXmlNodeDecoder<T>();

        protected IServiceProvider ServiceProvider;
        /// <summary>
        /// Last event received, or null before the first one.
        /// </summary>
        private IMenuValueEvent<T> _menuInternalValue;

        /// <summary>
        /// serviceProvider may be null. In that case no translation service is looked up and all
        /// texts stay untranslated.
        /// </summary>
        public MenuDisplayValue(IServiceProvider serviceProvider)
        {
            ValueText = string.Empty;
            InternalValueText = string.Empty;
            ValueItems = null;
            SelectedIndex = -1;
            IsManual = true;
            IsEnabled = true;
            IsVisible = true;
            IsDefault = false;
            ApplyToAll = false;
            IsBlinking = false;
            IsTimeout = false;
            CanClose = true;
            ChangeSign = false;
            PlusMinusState = PlusMinusState.Neither;
            InputStatus = InputStatus.Active;
            TitleTail = string.Empty;
            ToolTip = string.Empty;
            
            ServiceProvider = serviceProvider;
            if (ServiceProvider != null)
            {
                LanguageManager = ServiceProvider.GetService(typeof (ILanguageManager)) as ILanguageManager;
                if (LanguageManager != null)
                {
                    // Registers for OnLanguageChanged so list items and string values are
                    // translated again when the language changes.
                    LanguageManager.Advice(this);
                }
            }
        }

        /// <summary>
        /// The base SetValueFromString hook returns false, so this does nothing unless a derived
        /// class overrides it.
        /// </summary>
        public bool SetValueByString(string newValue)
        {
            return SetValueFromString(newValue);
        }

        /// <summary>
        /// Pipeline from display to internal: apply angle conversion, convert to internal, then
        /// divide by factor before storing. ValueText and the change event follow only when the
        /// store reports a change.
        /// </summary>
        protected bool SetValue(T newValue)
        {
            bool isUpdated = false;
            // MenuValue is dereferenced here before the null check below, so a null MenuValue
            // throws here.
            if (MenuValue.AutoListItem != AutoAttribute.Disabled)
            {
                // If the parameter supports Auto, an explicit value first switches Auto off.
                // SetAutoAttribute sends the attribute and raises a Local event before the value
                // itself is stored.
                SetAutoAttribute(AutoAttribute.Off);
            }

            if (MenuValue != null && newValue != null)
            {
                // A user edit clears any timeout state.
                IsTimeout = false;
                newValue = ConvertIfAngle(newValue);
                DisplayValue = newValue;
                InternalValueText = ConvertToText(newValue);
                T internalValue = ConvertValueToInternal(newValue);
                // CanClose and PlusMinusState are derived from the internal value before
                // DivideByFactor scales it for storage.
                CanClose = GetCanCloseState(internalValue);
                PlusMinusState = GetPlusMinusState(internalValue, PlusMinusState);
                T newInternalValue = DivideByFactor(internalValue);
                // MenuValue decides whether anything changed. ValueText and the event depend on
                // its answer.
                isUpdated = MenuValue.SetValue(newInternalValue);
                if (isUpdated)
                {
                    // ValueText is built from the value before division, the same scale that
                    // UpdateNewValue shows after MultiplyByFactor.
                    ValueText = ConvertValueToText(internalValue);
                    if (OnMenuDisplayValueChanged != null)
                    {
                        OnMenuDisplayValueChanged(this, UpdateSource.Local);
                    }
                }
            }
            return isUpdated;
        }

        /// <summary>
        /// Returns whether anything changed. Without a list, or when the Auto entry is not
        /// selected, it steps DisplayValue through the Increment hook and stores the result through
        /// SetValue.
        /// </summary>
        public bool Increment()
        {
            bool isUpdated;
            if (HasList())
            {
                // With Auto available, index 0 is the Auto entry. Stepping up from it switches
                // Auto off and selects index 1 rather than stepping the value.
                if (MenuValue.AutoListItem != AutoAttribute.Disabled && SelectedIndex == 0)
                {
                    SetAutoAttribute(AutoAttribute.Off);
                    Unit = string.Empty;
                    // Example: Auto is selected at index 0. SelectedIndex becomes 1, and SetIndex
                    // stores the value of entry 1 through GetValueForIndex.
                    SelectedIndex++;
                    SetIndex(SelectedIndex);
                    isUpdated = true;
                }
                else
                {
                    isUpdated = SetValue(Increment(DisplayValue));
                }
            }
            else
            {
                isUpdated = SetValue(Increment(DisplayValue));
            }

            return isUpdated;
        }

        /// <summary>
        /// Sends the Auto state to MenuValue, updates ValueText and Unit to match, clears IsTimeout
        /// and raises a Local change.
        /// </summary>
        private void SetAutoAttribute(AutoAttribute autoAttribute)
        {
            // Disabled means there is no Auto entry, so nothing is sent.
            if (autoAttribute == AutoAttribute.Disabled)
            {
                return;
            }
            MenuValue.SetAttribute("Auto", autoAttribute);
            if (autoAttribute == AutoAttribute.On)
            {
                // With Auto on, the text shows the translated word Auto and no unit.
                ValueText=LanguageManager !=null?LanguageManager.GetString("Auto"):"Auto";
                Unit = string.Empty;
            }
            else if (DisplayValue != null)
            {
                // Switching Auto off rebuilds the text from DisplayValue and restores the
                // translated unit.
                ValueText = ConvertValueToText(ConvertValueToInternal(DisplayValue));
                MakeTranslatedUnit();
            }
            IsTimeout = false;
            if (OnMenuDisplayValueChanged != null)
            {
                OnMenuDisplayValueChanged(this, UpdateSource.Local);
            }
        }

        public bool Decrement()
        {
            bool isUpdated = false;
            
            if (HasList())
            {
                // The reverse case: stepping down from index 1 returns to the Auto entry. At index
                // 0 with Auto present, nothing happens and false is returned.
                if (MenuValue.AutoListItem != AutoAttribute.Disabled && SelectedIndex == 1)
                {
                    SelectedIndex = 0;
                    SetAutoAttribute(AutoAttribute.On);
                    isUpdated = true;
                }
                else if (MenuValue.AutoListItem != AutoAttribute.Disabled && SelectedIndex != 0)
                {
                    // Any index above 1 with Auto present steps down normally.
                    isUpdated = SetValue(Decrement(DisplayValue));
                }
                else if (MenuValue.AutoListItem == AutoAttribute.Disabled)
                {
                    isUpdated = SetValue(Decrement(DisplayValue));
                }
            }
            else
            {
                isUpdated = SetValue(Decrement(DisplayValue));
            }
            return isUpdated;
        }

        /// <summary>
        /// Stores the decoder's Command value as if the user had entered it. The result of SetValue
        /// is discarded.
        /// </summary>
        public void DoCommand()
        {
            SetValue(XmlNodeDecoder.Command);
        }

        /// <summary>
        /// True only when there is at least one display item.
        /// </summary>
        protected bool HasList()
        {
            return ValueItems != null && ValueItems.DisplayItems != null && ValueItems.DisplayItems.Count > 0;
        }

        /// <summary>
        /// Example with Auto On: index 2 switches Auto off and then stores GetValueForIndex(2).
        /// With Auto Off, index 0 switches Auto on and stores no value. With Auto On, index 0 sends
        /// nothing.
        /// </summary>
        public void SetIndex(int index)
        {
            IsTimeout = false;
            SelectedIndex = index;
            if (MenuValue.AutoListItem != AutoAttribute.Disabled)
            {
                // Index 0 is Auto only when the Auto attribute is enabled. In that case only
                // indices above 0 carry real values.
                if (MenuValue.AutoListItem == AutoAttribute.On && SelectedIndex != 0)
                {
                    SetAutoAttribute(AutoAttribute.Off);
                } else if (MenuValue.AutoListItem == AutoAttribute.Off && SelectedIndex == 0)
                {
                    SetAutoAttribute(AutoAttribute.On);
                }
                // Index 0 is the Auto entry, so no value is stored for it.
                if (SelectedIndex > 0)
                {
                    SetValue(GetValueForIndex(SelectedIndex));
                }
            }
            else
            {
                // Without Auto, out-of-range indices are ignored.
                if (IndexIsValid(SelectedIndex))
                {
                    SetValue(GetValueForIndex(SelectedIndex));
                }
            }

            
        }

        /// <summary>
        /// Sends the flag as the text "1" or "0". The local ApplyToAll property is not changed
        /// here.
        /// </summary>
        public void SetApplyToAll(bool applyToAll)
        {
            if (MenuValue != null)
            {
                MenuValue.SetAttribute("ApplyToAll",applyToAll?"1":"0");
            }
        }

        /// <summary>
        /// Replays the last received event. Does nothing before the first one arrives.
        /// </summary>
        public void RefreshValue()
        {
            if (_menuInternalValue != null)
            {
                UpdateNewValue(_menuInternalValue);
            }
        }

        protected T Step { get { return XmlNodeDecoder.Step; } }

        protected T MultiplyFactor { get { return XmlNodeDecoder.MultiplyFactor; } }

        /// <summary>
        /// The decoder is loaded first, so ChangeSign and the fixed substitute items are ready
        /// before MenuValue loads its own node.
        /// </summary>
        public virtual void Load(XmlNode buttonNode, string parameterName = null)
        {
            XmlNodeDecoder.Load(buttonNode, parameterName);
            ChangeSign = XmlNodeDecoder.ChangeSign;
            // An empty or missing substitute list leaves ValueItems unchanged.
            MakeValueItems(XmlNodeDecoder.ValueSubstituteList);
            if (MenuValue != null)
            {
                string parameter = string.IsNullOrEmpty(parameterName)?"Parameter":parameterName;
                // The parameter node is looked up directly first, then under Dialog.
                MenuValue.Load(buttonNode.SelectSingleNode(parameter)?? buttonNode.SelectSingleNode("Dialog/"+parameter));
            }
        }

        public void Advice(IParameterValidationUser parameterValidationUser)
        {
            // The new subscriber immediately receives the current limits.
            OnParameterValidationChanged += parameterValidationUser.OnParameterValidationChanged;
            NotifyValdationChanges();
        }

        /// <summary>
        /// Example: with three display items, indices 0 to 2 are valid and -1 and 3 are not.
        /// Without a list, every index is invalid.
        /// </summary>
        private bool IndexIsValid(int index)
        {
            if (index < 0)
            {
                return false;
            }
            if (HasList() && index < ValueItems.DisplayItems.Count)
            {
                return true;
            }
            return false;
        }

        private delegate void ParameterValidationChanged(object sender, ParameterValidationEventArgs e);

        private event ParameterValidationChanged OnParameterValidationChanged;

        /// <summary>
        /// Sends the current Minimum and Maximum from MenuValue. Nothing is sent when MenuValue is
        /// null or there are no subscribers.
        /// </summary>
        protected void NotifyValdationChanges()
        {
            if (MenuValue != null && OnParameterValidationChanged != null)
            {
                OnParameterValidationChanged(this, new ParameterValidationEventArgs(MenuValue.Minimum, MenuValue.Maximum));
            }
            
        }

        /// <summary>
        /// Must run after MenuValue is set. Calling it twice adds a second handler, so each change
        /// would then be processed twice.
        /// </summary>
        protected void Initialize()
        {
            if (MenuValue != null)
            {
                MenuValue.OnMenuValueChanged += OnMenuValueChanged;
            }
        }

        /// <summary>
        /// The last event is kept so RefreshValue and language changes can rebuild the display
        /// without a new event.
        /// </summary>
        private void OnMenuValueChanged(IMenuValueEvent<T> menuInternalValue)
        {
            _menuInternalValue = menuInternalValue;
            UpdateNewValue(_menuInternalValue);
        }

        /// <summary>
        /// Pipeline from internal to display, the inverse of SetValue: apply angle conversion,
        /// multiply by factor, then convert to display. When Auto text is present, it replaces the
        /// value and the unit is cleared.
        /// </summary>
        private void UpdateNewValue(IMenuValueEvent<T> menuInternalValue)
        {
            // An event with a null value is ignored entirely, including its flags.
            if (menuInternalValue.Value == null)
            {
                return;
            }

            IsManual = menuInternalValue.IsManual;
            // A locked parameter is always hidden, whatever its Visible attribute says.
            IsVisible = !menuInternalValue.IsLocked && menuInternalValue.IsVisible;
            IsDefault = menuInternalValue.IsDefault;
            ApplyToAll = menuInternalValue.ApplyToAll;
            IsBlinking = menuInternalValue.IsBlinking;
            IsTimeout = menuInternalValue.IsTimeout;
            InputStatus = menuInternalValue.InputStatus;
            AngleType = menuInternalValue.AngleType;
            TitleTail = menuInternalValue.TitleTail;
            ToolTip = menuInternalValue.ToolTip;

            // CanClose is judged on the raw internal value, before any factor or angle conversion.
            CanClose = GetCanCloseState(menuInternalValue.Value);

            // Subscribers receive the new limits only when the event marks a limit change.
            if (menuInternalValue.HasValidationChanges)
            {
                NotifyValdationChanges();
            }
            InternalValueText = ConvertToText(menuInternalValue.Value);
            // Items must be rebuilt before FindIndexForValue below. Otherwise the selection would
            // point into the old list.
            MakeValueItems(menuInternalValue);
            string autoText = GetAutoListText(menuInternalValue);

            if (string.IsNullOrEmpty(autoText))
            {
                // The order matters: angle conversion, then the factor, then the display
                // conversion. ValueText uses the factored value before ConvertValueToDisplay. With
                // the base hooks, an internal 5 gives DisplayValue 5 and ValueText "5".
                PlusMinusState = GetPlusMinusState(menuInternalValue.Value, PlusMinusState);
                T newValue = ConvertIfAngle(menuInternalValue.Value);
                newValue = MultiplyByFactor(newValue);
                DisplayValue = ConvertValueToDisplay(newValue);
                ValueText = ConvertValueToText(newValue);
                MakeTranslatedUnit();
            }
            else
            {
                ValueText = autoText;
                Unit = string.Empty;
            }

            // FindIndexForValue overwrites the index set by MakeValueItems. The base hook returns
            // the current SelectedIndex, so the list match from MakeValueItems stays in place.
            CheckForAutoAsFirstListItem(menuInternalValue.AutoListItem);
            SelectedIndex = FindIndexForValue(DisplayValue);

            // IsEnabled is set last, just before listeners are notified.
            IsEnabled = menuInternalValue.IsEnabled;
            if (OnMenuDisplayValueChanged != null)
            {
                // Remote marks a change that came from the internal value, as opposed to a local
                // edit.
                OnMenuDisplayValueChanged(this, UpdateSource.Remote);
            }
       
        }

        /// <summary>
        /// The unit text from the decoder also serves as the translation key.
        /// </summary>
        protected void MakeTranslatedUnit()
        {
            string unitAsString = ConvertUnitToDisplay();
            Unit=LanguageManager != null ? LanguageManager.GetString(unitAsString) : unitAsString;
        }

        /// <summary>
        /// Uses the dictionary's values, not its keys, both as the display text (translated) and as
        /// the untranslated value, in the dictionary's enumeration order.
        /// </summary>
        private void MakeValueItems(System.Collections.Generic.Dictionary<string, string> substitutionList)
        {
            if (substitutionList != null && substitutionList.Count > 0)
            {
                MenuDisplayValueItems displayItems = new MenuDisplayValueItems();

                foreach (var s in substitutionList.Values)
                {
                    string displayValue = LanguageManager != null ? LanguageManager.GetString(s) : s;
                    ParameterShowValues paramItem = new ParameterShowValues(displayValue, string.Empty, s);
                    displayItems.AddItem(paramItem);
                }
                ValueItems = displayItems;
            }
            
        }

        /// <summary>
        /// Entries of the form "key|value" also feed the decoder's substitute list. A duplicate key
        /// throws ArgumentException from Dictionary.Add. SelectedIndex stays -1 when no entry
        /// matches the current value.
        /// </summary>
        private void MakeValueItems(IMenuValueEvent<T> menuInternalValue)
        {
            // Rebuilt on every event, so the substitutions follow the latest value list.
            var substitutionList = new System.Collections.Generic.Dictionary<string, string>();
            if (menuInternalValue != null)
            {
                IValueList valueListObject = menuInternalValue.ValueList;
                if (valueListObject != null && valueListObject.Values != null && valueListObject.Values.Count > 0)
                {
                    MenuDisplayValueItems displayItems = new MenuDisplayValueItems();
                    int selectedIndex = -1;

                    for (int index = 0; index < valueListObject.Values.Count; index++)
                    {
                        string s = valueListObject.Values[index];
                        var keyValue = s.Split('|');
                        // Entries without exactly one '|' are still listed but add no
                        // substitution.
                        if (keyValue.Length == 2)
                        {
                            substitutionList.Add(keyValue[0],keyValue[1]);
                        }

                        // The match is by ToString text. Example: the value 5 selects the entry
                        // "5" but not "5.0".
                        if (menuInternalValue.Value.ToString() == s)
                        {
                            selectedIndex = index;
                        }

                        bool isDefault = menuInternalValue.DefaultValue != null &&
                                         menuInternalValue.DefaultValue.ToString() == s;
                        string displayValue = LanguageManager != null ? LanguageManager.GetString(s) : s;
                        // A "*" suffix marks the default entry.
                        ParameterShowValues paramItem = new ParameterShowValues(displayValue, isDefault? "*":string.Empty, s);
                        displayItems.AddItem(paramItem);
                    }
                    SelectedIndex = selectedIndex;
                    // The MultiplyByFactor hook may rescale the items. The base version returns
                    // them unchanged.
                    ValueItems = MultiplyByFactor(displayItems);

                    // The decoder is called only when there are substitutions, so a list it
                    // already holds stays when the new value list has none.
                    if (substitutionList.Count > 0)
                    {
                        XmlNodeDecoder.UpdateSubstituteList(substitutionList);
                    }
                    
                }
            }
        }

        protected virtual IMenuDisplayValueItems MultiplyByFactor(MenuDisplayValueItems valueItems)
        {
            return valueItems;
        }

        protected virtual string ConvertUnitToDisplay()
        {
            // Returns an empty unit when no decoder is set.
            return XmlNodeDecoder==null ? string.Empty : XmlNodeDecoder.Unit;
        }

        protected virtual T ConvertValueToDisplay(T internalValue)
        {
            return internalValue;
        }

        protected virtual T ConvertValueToInternal(T displayValue)
        {
            return displayValue;
        }

        protected virtual string ConvertValueToText(T internalValue)
        {
            return internalValue.ToString();
        }

        /// <summary>
        /// The virtual members below are identity or no-op hooks for type-specific subclasses.
        /// </summary>
        protected virtual string ConvertToText(T newValue)
        {
            return string.Empty;
        }

        protected virtual int FindIndexForValue(T displayValue)
        {
            return SelectedIndex;
        }

        protected virtual T GetValueForIndex(int index)
        {
            return default(T);
        }

        protected virtual bool SetValueFromString(string newValue)
        {
            return false;
        }

        protected virtual T ConvertIfAngle(T value)
        {
            return value;
        }

        protected virtual void CheckForAutoAsFirstListItem(AutoAttribute auto)
        {
            
        }

        protected virtual string GetAutoListText(IMenuValueEvent<T> menuInternalValue)
        {
            return string.Empty;
        }

        protected virtual T Increment(T value)
        {
            return value;
        }

        protected virtual T Decrement(T value)
        {
            return value;
        }

        protected virtual void MakeEngineeringUnit(string unitType)
        {

        }

        protected virtual T MultiplyByFactor(T value)
        {
            return value;
        }

        protected virtual T DivideByFactor(T value)
        {
            return value;
        }

        protected virtual PlusMinusState GetPlusMinusState(T displayValue, PlusMinusState plusMinusState)
        {
            return plusMinusState;
        }

        protected virtual bool GetCanCloseState(T value)
        {
            return true;
        }

        /// <summary>
        /// Translates each list item again from its UntranslatedValue, and for string values
        /// rebuilds ValueText from InternalValueText. A Local change is raised even when no
        /// translation service exists.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            if (ValueItems != null && ValueItems.DisplayItems!=null)
            {
                foreach (var s in ValueItems.DisplayItems)
                {
                    if (LanguageManager != null)
                    {
                        s.TheValue = LanguageManager.GetString(s.UntranslatedValue);
                    }
                }
            }
            if (_menuInternalValue != null && _menuInternalValue.Value!=null && LanguageManager!=null)
            { 
                // Only string values are translated again, because numbers have no translated
                // text.
                if (_menuInternalValue.Value.GetType() == typeof (string))
                {
                    ValueText = LanguageManager.GetString(InternalValueText);
                }
            }
            if (OnMenuDisplayValueChanged != null)
            {
                OnMenuDisplayValueChanged(this, UpdateSource.Local);
            }
        }
    }
}

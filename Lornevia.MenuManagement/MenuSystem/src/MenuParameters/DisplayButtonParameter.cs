/*
 * Gives a menu button its shared behaviour, tied to one server parameter. The constructor checks
 * its inputs, reads the button's XML definition into step, acceleration, format, unit, list and
 * pressed-value settings, then subscribes to the parameter's value and attribute change events.
 * Each incoming value passes through ParameterValueChangeEvent, which decodes the attributes sent
 * with it, applies the derived class's scaling and text conversion, maps list and false/true
 * texts, translates, and formats with the engineering unit before telling subscribers. Attribute
 * updates go through DecodeAttribute and usually end in NotifyChanges, which sends a full state
 * snapshot. The IParameterBase needed for the ApplyToAll and ValueList attributes is known only
 * after the first value arrives, and ChangeSubscription clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.Interop;
using ParameterText = Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// An abstract base class for displaying button parameters in the menu system.
    /// </summary>
    public abstract class DisplayButtonParameter : IDisplayButtonParameter, ILanguageUser
    {
        #region Fields

        /// <summary>
        /// These four flags mirror server attributes decoded in DecodeAttribute and are sent in
        /// every ButtonParameterEventArgs. Enabled and visible start true, so a button is shown and
        /// usable until an attribute says otherwise.
        /// </summary>
        private bool _locked;
        private bool _blink;
        private bool _enabled = true;
        private bool _visible = true;
        /// <summary>
        /// Read from the XML "name" attribute; Initialize passes it to the proxy as the path to
        /// subscribe to.
        /// </summary>
        private string _parameterName;
        /// <summary>
        /// Set from the TitleTail attribute; it stays empty until the server sends one.
        /// </summary>
        private string _titleTail = "";

        /// <summary>
        /// True only when the XML attribute "hasPlusMinusStates" is exactly "true".
        /// </summary>
        internal bool HasPlusMinusStates;

        /// <summary>
        /// Starts as Erroneous and changes only when an InputStatus attribute arrives with a
        /// different value.
        /// </summary>
        private InputStatus _inputStatus = InputStatus.Erroneous;
        /// <summary>
        /// The translated and formatted value text. NotifyUsers and OnLanguageChanged compare it
        /// with its previous value to decide whether to notify, and disabling the button clears it.
        /// </summary>
        private string _parameterStringValue = "";
        /// <summary>
        /// Updated by list index events and by the SelectIndex setter, and sent to subscribers as
        /// the selected list index.
        /// </summary>
        private int _selectedIndex;
        /// <summary>
        /// When set, its Text receives displayValueWithoutUnit after every processed value.
        /// </summary>
        private IEditField _editField;
        private bool _applyToAll;
        /// <summary>
        /// Used as DataSource for the proxies that SetValue creates; it stays "Local" until
        /// ServerPrefix is assigned.
        /// </summary>
        private string _serverPrefix = "Local";
        private string _languageNamespace;

        /// <summary>
        /// Filled from the ValueList attribute and used to turn a raw value text into its list
        /// text. When it holds exactly two entries, it also produces FalseTrueText.
        /// </summary>
        private readonly Hashtable _listValueMap = new Hashtable(5);
        /// <summary>
        /// The raw ValueList string; UpdateList passes it to the list when no false/true text is
        /// configured.
        /// </summary>
        private string _parameterList;
        /// <summary>
        /// True when the value's string form equals the default's string form; only
        /// UpdateDefaultChange changes it.
        /// </summary>
        private bool _isDefaultValue;
        protected object ParameterValue;
        protected string displayValueWithoutUnit = "";
        protected string CommandText;
        protected IParameterProxy parameter;
        protected object MinimumValue;
        protected object MaximumValue;
        protected object DefaultValue;
        protected object StepValue;
        protected bool UseMenuStep;
        /// <summary>
        /// Taken from the "pressedValue" XML attribute split on ';'. It is used only when it has
        /// exactly two entries: a value equal to the first sets PlusActive, one equal to the second
        /// sets MinusActive.
        /// </summary>
        protected string[] PressedValues;
        protected IParameterList List;
        protected IButtonParameter Parent;
        protected IEngineeringUnit Unit;
        protected bool UnitIsRange;
        protected ILanguageManager LanguageManager;
        protected string OutputFormat;
        /// <summary>
        /// Parsed from the XML "multiplyFactor" with invariant culture; it stays null when the
        /// attribute is absent.
        /// </summary>
        private double? _multiplyFactor;
        /// <summary>
        /// The value text before translation, kept so that OnLanguageChanged can translate it
        /// again.
        /// </summary>
        protected string UntranslatedValue = "";
        /// <summary>
        /// Read from the XML "falseTrueText" attribute. When it is not null, it maps values to
        /// texts and UpdateList gives it to the list instead of the value list.
        /// </summary>
        private string _falseTrueText;
        /// <summary>
        /// Both factors stay 1.0, leaving steps unchanged, unless the Accelerate node has a
        /// stepFactor with exactly two parts.
        /// </summary>
        protected double AccelerateSmallFactor = 1.0;
        protected double AccelerateLargeFactor = 1.0;
        protected PlusMinusState PlusMinusState;
        /// <summary>
        /// Set by SetAccelerate. While true, ParameterValueChangeEvent drops every change that is
        /// not a freeRunningChange.
        /// </summary>
        protected bool FreeRunning;
        protected bool CanHaveFreeRunning;
        /// <summary>
        /// Set by user actions such as Increment, Decrement and the InternalValue setter; Apply
        /// clears it.
        /// </summary>
        protected bool IsClicked;
        private bool _changeSign;
        protected IServiceLocator Locator;
        /// <summary>
        /// True only when the XML "wrap" attribute is exactly "true".
        /// </summary>
        protected bool ShouldWrap;
        
        /// <summary>
        /// The last ButtonState written to the server. It starts as "Off", so an initial "Off" is
        /// never written.
        /// </summary>
        private string _previousButtonState = "Off";
        /// <summary>
        /// Cleared at the start of DecodeAttribute and of each value pass. Unit, range and Auto
        /// changes set it so that the caller sends one NotifyChanges afterwards.
        /// </summary>
        private bool _notifyChangesFlag;
        /// <summary>
        /// Taken from the first value event's parameterObject. It is null before that and after
        /// ChangeSubscription, and while it is null the attribute helpers do nothing and return
        /// false.
        /// </summary>
        private IParameterBase _parameterBase;
        
        #endregion

        #region Si events

        /// <summary>
        /// Private event; subscribers are added only through Advice(IParameterUser).
        /// </summary>
        private delegate void ParameterChanged(object sender, ButtonParameterEventArgs e);
        private event ParameterChanged OnParameterChanged;

        /// <summary>
        /// Carries the current minimum and maximum; subscribers are added through
        /// Advice(IParameterValidationUser).
        /// </summary>
        private delegate void ParameterValidationChanged(object sender, ParameterValidationEventArgs e);
        private event ParameterValidationChanged OnParameterValidationChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of base class. Must be called from derived classes.
        /// </summary>
        /// <param name="parent">Parent object</param>
        /// <param name="parameter">Parameter object</param>
        /// <param name="parameterNode">The parameter XML definition</param>
        /// <param name="locator">Service locator object</param>
        /// <exception cref="ArgumentNullException">ArgumentNullException</exception>
        protected DisplayButtonParameter(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode, IServiceLocator locator)
        {
            // Locator must be assigned before CheckInputParameters, because that method checks the
            // field and not the constructor argument.
            Locator = locator;
            CheckInputParameters(parent, parameter, parameterNode);
            this.parameter = parameter;
            Parent = parent;

            // The language manager is optional; without it GetString returns texts unchanged.
            LanguageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if (LanguageManager != null)
            {
                LanguageManager.Advice(this);
            }

            // The XML settings are decoded before the event handlers are attached, so step, unit
            // and list already exist when the first value is handled.
            DecodeXmlSettings(parameterNode);

            if (parameter != null)
            {
                parameter.ValueChangeEvent += ParameterValueChangeEvent;
                parameter.AttributeChangeEvent += ParameterAttributeChangeEvent;
            }
        }



        #endregion

        #region Implementation
        /// <summary>
        /// Clears the click state. It runs at the end of NotifyUsers, in the ApplyToAll setter and
        /// in Flush.
        /// </summary>
        private void Apply()
        {
            IsClicked = false; // this assures that the "freerun" data isn't transferred to the do command
        }

        /// <summary>
        /// Writes ApplyToAll as 1 or 0, but only when the server can already read that attribute
        /// without error.
        /// </summary>
        private void SetApplyToAllAttribute()
        {
            if (_parameterBase != null)
            {
                object val;
                int error;
                string value;
                _parameterBase.GetAttribute_r("ApplyToAll", out val, out error, out value);
                if (error == 0)
                {
                    SetAttribute("ApplyToAll", _applyToAll ? 1 : 0);
                }
            }
        }

        /// <summary>
        /// Returns true only when a parameter base exists and the server reports error 0; otherwise
        /// nothing is written and it returns false.
        /// </summary>
        private bool SetAttribute(string name, object value)
        {
            if (_parameterBase != null)
            {
                int error;
                string errorStr;
                _parameterBase.SetAttribute_r(name, value, out error, out errorStr);
                if (error == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The value is unboxed as int, and only 1 means true. Assigning ApplyToAll writes the
        /// value back through SetApplyToAllAttribute and clears IsClicked before the change is
        /// sent.
        /// </summary>
        private void GetApplyToAllAttribute()
        {
            if (_parameterBase != null)
            {
                object val;
                int error;
                string errorStr;
                _parameterBase.GetAttribute_r("ApplyToAll", out val, out error, out errorStr);
                if (error == 0)
                {
                    ApplyToAll = ((int)val) == 1;
                    NotifyChanges();
                }
            }
        }

        /// <summary>
        /// Reports whether the server can read ApplyToAll without error; false while no parameter
        /// base is known.
        /// </summary>
        private bool HasApplyToAllAttribute()
        {
            if (_parameterBase != null)
            {
                object val;
                int error;
                string errorStr;
                _parameterBase.GetAttribute_r("ApplyToAll", out val, out error, out errorStr);
                if (error == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Applies one named attribute to the local state. Null values are ignored. Some branches
        /// notify at once, and others set _notifyChangesFlag for the caller. Any exception is
        /// logged as critical and swallowed, so a caller looping over attributes goes on with the
        /// next one.
        /// </summary>
        internal void DecodeAttribute(string name, object attributeValue)
        {
            if (attributeValue == null)
            {
                return;
            }

            try
            {
                // The flag describes only this call; branches below set it when their change needs
                // a later NotifyChanges.
                _notifyChangesFlag = false;
                if (name == ParameterText.ParamAttributes.ValueList)
                {
                    _parameterList = attributeValue.ToString();
                    ParameterHelperMethods.FillMapList(_parameterList, _listValueMap);
                    // A two-entry list is treated as a boolean pair. For example, a map with 0→Off
                    // and 1→On gives "0|Off;1|On", or the reverse order, since Hashtable order is
                    // not fixed.
                    if (_listValueMap.Count == 2)
                    {
                        FalseTrueText = "";
                        foreach (var item in _listValueMap.Keys)
                        {
                            if (FalseTrueText.Length > 0)
                            {
                                FalseTrueText += ";";
                            }
                            FalseTrueText += item + "|" + _listValueMap[item];
                        }
                    }
                    // Refreshes the list so it shows the new value texts.
                    UpdateList();
                }
                else if (name == ParameterText.ParamAttributes.Minimum)
                {
                    MinimumValue = attributeValue;
                    // Limit changes go to validation subscribers, not to the button-state event.
                    NotifyValdationChanges();
                }
                else if (name == ParameterText.ParamAttributes.Maximum)
                {
                    MaximumValue = attributeValue;
                    NotifyValdationChanges();
                }
                else if (name == ParameterText.ParamAttributes.Step)
                {
                    // A step given in the menu XML takes precedence over the server's Step
                    // attribute.
                    if (!UseMenuStep)
                    {
                        StepValue = attributeValue;
                    }
                }
                else if (name == ParameterText.ParamAttributes.LockedString)
                {
                    NotifyIfAttributeChanged(attributeValue, ref _locked);
                }
                else if (name == ParameterText.ParamAttributes.VisibleString)
                {
                    NotifyIfAttributeChanged(attributeValue, ref _visible);
                }
                else if (name == ParameterText.ParamAttributes.TitleTailString)
                {
                    // Compared as strings, so a title tail that arrives again unchanged raises no
                    // event.
                    if (attributeValue.ToString() != _titleTail)
                    {
                        _titleTail = attributeValue.ToString();
                        NotifyChanges();
                    }
                }
                else if (name == ParameterText.ParamAttributes.Enabled)
                {
                    NotifyIfAttributeChanged(attributeValue, ref _enabled);
                }
                else if (name == ParameterText.ParamAttributes.InputStatusString)
                {
                    NotifyIfAttributeChanged(attributeValue, ref _inputStatus);
                }
                else if (name == ParameterText.ParamAttributes.Namespace)
                {
                    _languageNamespace = attributeValue.ToString();
                    // Forwarded so the list translates its texts in the same namespace.
                    if (List != null) List.Namespace = _languageNamespace;
                }
                else if (name == ParameterText.ParamAttributes.Default)
                {
                    DefaultValue = attributeValue;
                }
                else if (name == ParameterText.ParamAttributes.UnitTypeString)
                {
                    // CreateEngineeringUnit does nothing when the unit type is unchanged; the flag
                    // is set in either case.
                    CreateEngineeringUnit(attributeValue.ToString());
                    _notifyChangesFlag = true;
                }
                else if (name == ParameterText.ParamAttributes.UnitIsRangeString)
                {
                    // Only the text "1" means range. The setting is also applied to the current
                    // unit, if one exists.
                    UnitIsRange = "1" == attributeValue.ToString();
                    if (Unit != null) Unit.IsRange = UnitIsRange;
                    _notifyChangesFlag = true;
                }
                else if (name == "Auto")
                {
                    if (List != null)
                    {
                        // Ignored without a list. The flag is set only when the Auto value
                        // actually differs.
                        int auto = Convert.ToInt32(attributeValue);
                        if (List.Auto != auto)
                        {
                            List.Auto = auto;
                            _notifyChangesFlag = true;
                        }
                    }
                }
                else if (name == ParameterText.ParamAttributes.Blink)
                {
                    NotifyIfAttributeChanged(attributeValue, ref _blink);
                }
                else if (name == ParameterText.ParamAttributes.ApplyToAllString)
                {
                    // The value must be a boxed int, and only 1 means true. Assigning the property
                    // also writes the value back to the server.
                    var val = (int)attributeValue == 1;
                    if (val != ApplyToAll)
                    {
                        ApplyToAll = val;
                    }
                }
            }
            catch (Exception e)
            {
                MsgLog.LogExMessage("Failed in decoding parameter attributes", e, MessageType.critical, true);
                return;
            }
        }

        /// <summary>
        /// An Int32 counts as true when it is non-zero, and a string when it is anything but "0"
        /// (e.g. "2" → true, "0" → false). Other types are unboxed as int. A notification is sent
        /// only when the flag flips.
        /// </summary>
        private void NotifyIfAttributeChanged(object attributeValue, ref bool attribute)
        {
            var oldValue = attribute;
            switch (attributeValue.GetType().ToString())
            {
                case "System.Int32":
                    attribute = (int)attributeValue != 0;
                    break;
                case "System.String":
                    var str = (string)attributeValue;
                    attribute = (str != "0");
                    break;
                default:
                    attribute = (int) attributeValue != 0;
                    break;
            }

            // Only notify when the value of the attribute has changed
            if (oldValue != attribute)
            {
                NotifyChanges();
            }
        }

        /// <summary>
        /// The boxed value is cast to InputStatus, stored, and announced only when it differs from
        /// the current status.
        /// </summary>
        private void NotifyIfAttributeChanged(object attributeValue, ref InputStatus attribute)
        {
            var oldValue = attribute;
            var attrInputStatus = (InputStatus)attributeValue;
            if (oldValue != attrInputStatus)
            {
                attribute = attrInputStatus;
                NotifyChanges();
            }
        }

        /// <summary>
        /// Returns true only when the default state flips; e.g. a default of 5 and a value of "5"
        /// compare equal. With either value null nothing changes and it returns false.
        /// </summary>
        private bool UpdateDefaultChange()
        {
            if (DefaultValue != null && ParameterValue != null)
            {
                var isDefaultValue = DefaultValue.ToString() == ParameterValue.ToString();
                if (isDefaultValue != _isDefaultValue)
                {
                    _isDefaultValue = isDefaultValue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Splits text such as "0|Off;1|On" into pairs and skips pairs without exactly one '|'. The
        /// first pair whose left side equals UntranslatedValue gives the result, so
        /// UntranslatedValue "1" yields "On". When no pair matches, sourceText is returned.
        /// </summary>
        private string MapFalseTrueText(string sourceText, string falseTrueText)
        {
            var falseTrueCollection = falseTrueText.Split(';');
            foreach (var falseTrueGroup1 in falseTrueCollection.Select(falseTrueGroup => falseTrueGroup.Split('|')).Where(falseTrueValue => 2 == falseTrueValue.Length).Where(falseTrueValue => falseTrueValue[0] == UntranslatedValue))
            {
                return falseTrueGroup1[1];
            }
            return sourceText;
        }

        /// <summary>
        /// Passes the false/true text if one is configured, otherwise the raw value list, plus the
        /// default's text or "" when there is no default.
        /// </summary>
        private void UpdateList()
        {
            if (List != null)
            {
                var defaultText = DefaultValue == null ? "" : DefaultValue.ToString();
                List.UpdateList(_falseTrueText ?? _parameterList, defaultText);
            }
        }

        /// <summary>
        /// Leaves text untouched when the node or the attribute is missing, and returns whether it
        /// was found.
        /// </summary>
        private static bool SetAttributeText(ref string text, XmlNode node, string attributeName)
        {
            if (node.Attributes != null)
            {
                var attrib = node.Attributes[attributeName];
                if (attrib != null)
                {
                    text = attrib.InnerText;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each failure throws ArgumentNullException naming the argument, so the constructor stops
        /// before any subscription is made.
        /// </summary>
        private void CheckInputParameters(IButtonParameter parent, IParameterProxy parameter, XmlNode parameterNode)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent", "DisplayButtonParameter constructor must have a parent object");
            }

            if (parameter == null)
            {
                throw new ArgumentNullException("parameter", "DisplayButtonParameter constructor must have a parameter object");
            }

            if (parameterNode == null)
            {
                throw new ArgumentNullException("parameterNode", "DisplayButtonParameter constructor must have a parameterNode description");
            }

            if (Locator == null)
            {
                throw new ArgumentNullException("locator", "DisplayButtonParameter constructor must have a locator object");
            }
        }

        /// <summary>
        /// Numbers are parsed with invariant culture, so "0.5" reads the same under any UI culture.
        /// A malformed number throws a FormatException out of the constructor.
        /// </summary>
        private void DecodeXmlSettings(XmlNode parameterNode)
        {
            // Shared by every optional attribute below; each value is used only inside the branch
            // where SetAttributeText reported it found.
            var tempText = "";

            SetAttributeText(ref _parameterName, parameterNode, "name");
            SetAttributeText(ref CommandText, parameterNode, "command");
            if (SetAttributeText(ref tempText, parameterNode, "changeSign"))
            {
                _changeSign = tempText == "true";
            }

            // A menu step also sets UseMenuStep, which makes DecodeAttribute ignore later Step
            // attributes from the server.
            if (SetAttributeText(ref tempText, parameterNode, "step"))
            {
                // The step is parsed with the invariant culture, like the other numbers below.
                StepValue = Convert.ToDouble(tempText, NumberFormatInfo.InvariantInfo);
                UseMenuStep = true;
            }
            // Free running is allowed only when the type is exactly "FreeRun". A stepFactor such
            // as "2;10" gives a small factor of 2 and a large factor of 10.
            var accelerateNode = parameterNode.SelectSingleNode("Accelerate");
            if (accelerateNode != null)
            {
                if (SetAttributeText(ref tempText, accelerateNode, "type"))
                {
                    if (tempText == "FreeRun")
                    {
                        CanHaveFreeRunning = true;
                    }
                    else
                    {
                        CanHaveFreeRunning = false;
                    }
                }
                else
                {
                    CanHaveFreeRunning = false;
                }
                if (SetAttributeText(ref tempText, accelerateNode, "stepFactor"))
                {
                    var factors = tempText.Split(';');
                    if (factors.Length == 2)
                    {
                        AccelerateSmallFactor = Convert.ToDouble(factors[0], NumberFormatInfo.InvariantInfo);
                        AccelerateLargeFactor = Convert.ToDouble(factors[1], NumberFormatInfo.InvariantInfo);
                    }
                }
            }

            if (SetAttributeText(ref tempText, parameterNode, "multiplyFactor"))
            {
                _multiplyFactor = Convert.ToDouble(tempText, NumberFormatInfo.InvariantInfo);
            }

            // The format is read before unitType, so CreateEngineeringUnit can pass it to the new
            // unit.
            SetAttributeText(ref OutputFormat, parameterNode, "format");

            if (SetAttributeText(ref tempText, parameterNode, "unitType"))
            {
                CreateEngineeringUnit(tempText);
            }

            var listNode = parameterNode.SelectSingleNode("List");

            // A list is created when either the "list" attribute or a List child node exists. Its
            // index changes drive notifications through ListOnListIndexChanged.
            if (SetAttributeText(ref tempText, parameterNode, "list") || listNode != null)
            {
                List = new ParameterList(LanguageManager, parameterNode) { Parameter = this };
                List.OnListIndexChanged += ListOnListIndexChanged;
            }

            SetAttributeText(ref _falseTrueText, parameterNode, "falseTrueText");
            // Copies the XML text into the public property; the mapping itself reads the field.
            FalseTrueText = _falseTrueText;

            if (SetAttributeText(ref tempText, parameterNode, "pressedValue"))
            {
                PressedValues = tempText.Split(';');
            }

            if (SetAttributeText(ref tempText, parameterNode, "hasPlusMinusStates"))
            {
                HasPlusMinusStates = tempText == "true";
            }

            ShouldWrap = (XmlUtilities.GetXmlAttribute(parameterNode, "wrap", "false") == "true");
        }

        /// <summary>
        /// Rebuilds the unit only when the type changes. The old subscription is closed first, the
        /// new unit receives the output format if one is set, and it is subscribed to OnUnitChange.
        /// </summary>
        private void CreateEngineeringUnit(string unitType)
        {
            // Check if unitType is a new one
            var oldUnitType = "";
            if (Unit != null) oldUnitType = Unit.UnitType;

            if (oldUnitType != unitType) // if different, we don't set the same unit type twice
            {
                // Close any existing subscription
                CloseUnitSubscription(OnUnitChange);

                // Set unit specific things
                Unit = (OutputFormat != null)
                           ? (IEngineeringUnit)new EngineeringUnit(unitType, Locator, OutputFormat)
                           : new EngineeringUnit(unitType, Locator);

                Unit.IsRange = UnitIsRange;

                Unit.Subscribe(OnUnitChange);
            }
        }

        /// <summary>
        /// Stores the new index. When the list has an Auto value, it copies that entry's display
        /// text and writes the Auto attribute to the server. Passing null to NotifyUsers makes it
        /// notify whenever the current text is not null.
        /// </summary>
        private void ListOnListIndexChanged(object sender, ListIndexEventArgs e)
        {
            _selectedIndex = e.ListIndex;
            if (List != null)
            {
                if (List.Auto.HasValue)
                {
                    var arrayList = List as List<IParameterShowValues>;
                    if (arrayList != null) displayValueWithoutUnit = arrayList[_selectedIndex].TheValue;
                    SetAttribute("Auto", List.Auto.Value);
                }
            }
            NotifyUsers(null);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Notify users of changes to parameter. Used when attributes are updated.
        /// </summary>
        protected void NotifyChanges()
        {
            // Sends the whole current state in one snapshot; the unit text is empty when no
            // engineering unit exists.
            if (OnParameterChanged != null)
            {
                OnParameterChanged(this,
                                   new ButtonParameterEventArgs(_visible,
                                                                _enabled,
                                                                _locked,
                                                                _blink,
                                                                _inputStatus,
                                                                displayValueWithoutUnit,
                                                                Unit != null ? Unit.DisplayUnit(Unit.Unit) : "",
                                                                _selectedIndex,
                                                                PlusMinusState,
                                                                _isDefaultValue,
                                                                _changeSign,
                                                                ApplyToAll,
                                                                _titleTail));
            }
        }

        /// <summary>
        /// Notify users if min/max validation is changed.
        /// </summary>
        protected void NotifyValdationChanges()
        {
            // Does nothing when no validation subscriber is attached.
            if (OnParameterValidationChanged != null)
            {
                OnParameterValidationChanged(this,
                                   new ParameterValidationEventArgs(MinimumValue, MaximumValue));
            }
        }

        /// <summary>
        /// Returns the text unchanged when there is no language manager.
        /// </summary>
        protected string GetString(string text)
        {
            return (LanguageManager != null) ? LanguageManager.GetString(text) : text;
        }

        /// <summary>
        /// Returns false without a list. With three entries, index 0 gives TopReached (PlusActive
        /// for a boolean), index 2 gives BottomReached (MinusActive), and index 1 gives Active. A
        /// one-entry list always takes the first branch.
        /// </summary>
        protected bool CheckListMinMax(bool isBool)
        {
            if (List == null) return false;

            if (List.SelectedIndex == 0)
            {
                PlusMinusState = isBool ? PlusMinusState.PlusActive : PlusMinusState.TopReached;
            }
            else if (List.SelectedIndex == List.Count - 1)
            {
                PlusMinusState = isBool ? PlusMinusState.MinusActive : PlusMinusState.BottomReached;
            }
            else
            {
                PlusMinusState = PlusMinusState.Active;
            }
            return true;
        }

        /// <summary>
        /// Sets accelerate info.
        /// </summary>
        /// <param name="accelerate"></param>
        /// <param name="step"></param>
        protected void SetAccelerate(Accelerate accelerate, ref double step)
        {
            // Scales the step by the press type; e.g. a step of 0.5 with a small factor of 2
            // becomes 1.0. Released zeroes the step, and Released, PressedStop and unknown values
            // stop free running. FreeRunning ends up true only when the XML allowed FreeRun.
            var canHaveFr = true;
            switch (accelerate)
            {
                case Accelerate.PressedSmall:
                    step = step * AccelerateSmallFactor;
                    break;
                case Accelerate.PressedLarge:
                    step = step * AccelerateLargeFactor;
                    break;
                case Accelerate.Released:
                    step = 0;
                    canHaveFr = false;
                    break;
                case Accelerate.PressedStop:
                    canHaveFr = false;
                    break;
                case Accelerate.PressedFree:
                    break;
                default:
                    canHaveFr = false;
                    break;
            }

            FreeRunning = (CanHaveFreeRunning && canHaveFr);
        }

        /// <summary>
        /// Converts the step into internal units by taking a difference, so a constant offset
        /// cancels out. If InternalValue(x) were 2x+10, a step of 1 would give 12−10 = 2.
        /// </summary>
        protected double GetStep()
        {
            var step = Convert.ToDouble(StepValue, NumberFormatInfo.InvariantInfo);
            if (Unit != null)
            {
                return Unit.InternalValue(step) - Unit.InternalValue(0);
            }
            return step;
        }

        /// <summary>
        /// Released and PressedStop always write "Off"; every other press writes the given state.
        /// Nothing happens when the server does not implement IParameterServerDN.
        /// </summary>
        protected void SetButtonState(Accelerate accelerate, string plusMinusState)
        {
            var ps = parameter.Server as IParameterServerDN; // Dirty hack until Parameter server interface is updated to contain the important methods
            if (ps != null)
            {
                switch (accelerate)
                {
                    case Accelerate.Released:
                        SetNewState("Off", ps);
                        break;
                    case Accelerate.PressedStop:
                        SetNewState("Off", ps);
                        break;
                    default:
                        SetNewState(plusMinusState, ps);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the ButtonState attribute at "DataSource/Path". A failure is logged, and the
        /// state is still recorded as written, so the same state is not sent again.
        /// </summary>
        private void SetNewState(string newState, IParameterServerDN parameterServer)
        {
            if (newState != _previousButtonState)  // We only set attribute when state changes
            {
                Trace.WriteLine(newState);
                try
                {
                    int error;
                    parameterServer.SetAttributeNC_r(parameter.DataSource + "/" + parameter.Path, "ButtonState", newState, out error);
                }
                catch (Exception e)
                {
                    MsgLog.LogExMessage("Failed to set ButtonState attribute", e, MessageType.critical, true);
                }
                _previousButtonState = newState;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handles one value from the server: attributes are decoded first, then the value is
        /// scaled, mapped, translated and formatted, and finally subscribers are notified.
        /// Exceptions are logged at debug level and the event ends there.
        /// </summary>
        private void ParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Detect empty call
            if (args.parameterValue == null)
            {
                return;
            }

            if (FreeRunning && args.changeType != ChangeType.freeRunningChange) // received changes come from other sources
            {
                return;
            }

            // Cleared before the attributes are decoded, so only changes made during this event
            // lead to the final NotifyChanges.
            _notifyChangesFlag = false;

            try
            {
                var oldString = _parameterStringValue;
                ParameterValue = args.parameterValue;
                // The first value supplies the parameter base. ApplyToAll is then read and the
                // unit value list is sent without moving the selection to the nearest value.
                if (_parameterBase == null)
                {
                    _parameterBase = args.parameterObject as IParameterBase;
                    if (_parameterBase != null)
                    {
                        GetApplyToAllAttribute();
                        SetUnitValueList(false);
                    }
                }
                if (PressedValues != null && PressedValues.Length == 2)
                {
                    if (ParameterValue.ToString() == PressedValues[0])
                    {
                        PlusMinusState = PlusMinusState.PlusActive;
                    }
                    else if (ParameterValue.ToString() == PressedValues[1])
                    {
                        PlusMinusState = PlusMinusState.MinusActive;
                    }
                }

                UpdateList();

                // Attributes are decoded before the default comparison and the display text are
                // built, so new units and limits already apply to this value.
                foreach (IParameterAttribute attribute in args.Attributes)
                {
                    DecodeAttribute(attribute.Name, attribute.Value);
                }

                UpdateDefaultChange();

                // Order matters: scaling, then conversion to text, then list mapping, then
                // false/true mapping, then translation.
                ParameterValue = MultiplyWithFactor(ParameterValue);

                UntranslatedValue = GetParameterText(ParameterValue);
                if (_listValueMap.ContainsKey(UntranslatedValue))
                {
                    UntranslatedValue = _listValueMap[UntranslatedValue] as string;
                }

                if (_falseTrueText != null)
                {
                    UntranslatedValue = MapFalseTrueText(UntranslatedValue, _falseTrueText);
                }

                _parameterStringValue = GetString(UntranslatedValue);
                MakeDisplayValue();
                if (_editField != null)
                {
                    _editField.Text = displayValueWithoutUnit;
                }

                // With a list, NotifyUsers is not called here; ListOnListIndexChanged calls it
                // when the list reports an index change.
                if (List != null)
                {
                    List.SelectListParameter(ParameterValue.ToString());
                }

                if (List == null)
                {
                    NotifyUsers(oldString);
                }

                if (_notifyChangesFlag) NotifyChanges();
            }
            catch (Exception e)
            {
                MsgLog.LogDebugMessage(e.ToString());
            }
        }

        /// <summary>
        /// With a unit, the text is the unit's number text, a space and the unit name. Without a
        /// unit but with a format, the value must be a boxed double; e.g. format "0.00" turns
        /// 3.14159 into "3.14". Otherwise the translated text is used as is.
        /// </summary>
        private void MakeDisplayValue()
        {
            if (Unit != null)
            {
                displayValueWithoutUnit = Unit.DisplayValueWithoutUnit(ParameterValue);
                _parameterStringValue = displayValueWithoutUnit + " " + Unit.DisplayUnit(Unit.Unit);
                return;
            }
            else if (OutputFormat != null && ParameterValue != null)
            {
                displayValueWithoutUnit = ((double)ParameterValue).ToString(OutputFormat, NumberFormatInfo.InvariantInfo);
            }
            else
                displayValueWithoutUnit = _parameterStringValue;
            _parameterStringValue = displayValueWithoutUnit;
        }

        /// <summary>
        /// CheckMinMax runs first so PlusMinusState is current when the event is built. Subscribers
        /// hear only of changed text, and the click state is cleared afterwards.
        /// </summary>
        private void NotifyUsers(string oldString)
        {
            CheckMinMax();

            if (oldString != _parameterStringValue)
            {
                NotifyChanges();
            }

            Apply();
        }

        /// <summary>
        /// Rebuilds the display text after each attribute. It notifies when the default state
        /// flipped or when the decoded attribute requested it.
        /// </summary>
        private void ParameterAttributeChangeEvent(object sender, AttributeChangeEventArgs args)
        {
            DecodeAttribute(args.attributeName, args.attributeValue);
            MakeDisplayValue();
            
            if( UpdateDefaultChange() || _notifyChangesFlag)
                NotifyChanges();
        }

        #endregion

        #region Protected abstracts

        /// <summary>
        /// Implemented by derived classes: the range/plus-minus check, the value-to-text
        /// conversion, and scaling by the multiply factor.
        /// </summary>
        protected abstract void CheckMinMax();
        protected abstract string GetParameterText(object parameterValue);
        protected abstract object MultiplyWithFactor(object parameterValue);

        #endregion

        #region Properties

        public IParameterProxy Parameter
        {
            get { return parameter; }
        }

        public abstract string ParameterType
        {
            get;
        }

        public int ListIndex { get; set; }

        /// <summary>
        /// See IDisplayControlParameter
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            // Disabling also clears the value text, and every real change notifies subscribers.
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    if (!_enabled)
                    {
                        _parameterStringValue = "";
                    }
                    NotifyChanges();
                }
            }
        }

        /// <summary>
        /// See IDisplayControlParameter
        /// </summary>
        public virtual string InternalValue
        {
            get
            {
                if (ParameterValue == null) return "";
                return ParameterValue.ToString();
            }
            // The base setter discards the value and only marks the button as clicked.
            set
            {
                IsClicked = true;
            }
        }

        /// <summary>
        /// See IDisplayControlParameter
        /// </summary>
        public string Name
        {
            get { return _parameterName; }
        }

        /// <summary>
        /// See IDisplayControlParameter
        /// </summary>
        public string DisplayValueWithoutUnit
        {
            get
            {
                return displayValueWithoutUnit;
            }
            // With a unit, the text is parsed with invariant culture and converted to an internal
            // value; e.g. "1.5" becomes Unit.InternalValue(1.5) written back as invariant text.
            // Text that cannot be parsed is logged, and InternalValue is not set.
            set
            {
                displayValueWithoutUnit = value;
                try
                {
                    InternalValue = Unit != null
                                        ? (Unit.InternalValue(Convert.ToDouble(value, CultureInfo.InvariantCulture))).
                                              ToString(CultureInfo.InvariantCulture)
                                        : value;
                }
                catch (FormatException e)
                {
                    MsgLog.LogExMessage("Parameter with invalid format", e, MessageType.critical, true);
                }
            }
        }

        /// <summary>
        /// The unit shown beside the value, empty without an engineering unit.
        /// </summary>
        public string DisplayUnit
        {
            // Empty when there is no engineering unit.
            get { return Unit != null ? Unit.DisplayUnit(Unit.Unit) : ""; }
        }

        public IEditField EditField
        {
            set { _editField = value; }
        }

        /// <summary>
        /// See IDisplayControlParameter
        /// </summary>
        public IParameterList ParameterList
        {
            get { return List; }
        }

        /// <summary>
        /// See IParameterUser
        /// </summary>
        public int SelectIndex
        {
            get { return _selectedIndex; }
            // Ignored without a list or when the index is outside 0 to Count−1.
            set
            {
                if (List != null && value >= 0 && value < List.Count)
                {
                    _selectedIndex = value;
                    List.SelectedIndex = value;
                }
            }
        }

        /// <summary>
        /// See IParameterUser
        /// </summary>
        public string ServerPrefix
        {
            set
            {
                _serverPrefix = value;
            }
        }

        /// <summary>
        /// See IParameterUser
        /// </summary>
        public bool ApplyToAll
        {
            get { return _applyToAll; }
            // Writes the new value to the server when the attribute exists and clears the click
            // state.
            set
            {
                _applyToAll = value;
                SetApplyToAllAttribute();
                Apply();
            }
        }

        /// <summary>
        /// See IParameterUser
        /// </summary>
        public bool ChangeSign
        {
            get { return _changeSign; }
        }

        /// <summary>
        /// Increment by one step
        /// </summary>
        /// <param name="accelerate"></param>
        public virtual void Increment(Accelerate accelerate)
        {
            // The base only marks the click; derived classes change the value.
            IsClicked = true;
        }

        /// <summary>
        /// Decrement by one step
        /// </summary>
        /// <param name="accelerate"></param>
        public virtual void Decrement(Accelerate accelerate)
        {
            IsClicked = true;
        }

        /// <summary>
        /// Flush
        /// </summary>
        public virtual void Flush()
        {
            // Stops free running and leaves the click state cleared through Apply.
            FreeRunning = false;
            IsClicked = true;
            Apply();
        }

        /// <summary>
        /// Call from parent to change subscription to another parameter
        /// </summary>
        /// <param name="path"></param>
        public void ChangeSubscription(string path)
        {
            // Unsubscribes only when the current path is set and valid, closing the unit
            // subscription, which also drops Unit. The parameter base is cleared so the next value
            // supplies the new one.
            if (parameter.Path != null && parameter.IsValid())
            {
                CloseUnitSubscription(OnUnitChange);
                parameter.Unsubscribe();
            }

            _parameterBase = null;
            parameter.Initialize(path);
            parameter.Subscribe();
        }

        private void CloseUnitSubscription(SubscriptionDataChanged subscriptionDataChanged)
        {
            // Setting Unit to null makes the next CreateEngineeringUnit build a new unit, even for
            // the same type.
            if (Unit != null)
            {
                Unit.CloseSubscription(subscriptionDataChanged);
                Unit = null;
            }
        }

        /// <summary>
        /// Method called to set the value of an other parameter
        /// Used to show path parameter in enumeration parameter
        /// </summary>
        /// <param name="path"></param>
        public void SetValue(string path)
        {
            // Copies the current value to the parameter at path, using the server prefix as data
            // source on the same server. A null or empty path is ignored, and a missing value is
            // only logged.
            if (path == null) return;
            if (path.Length == 0) return;
            var otherParameter = new ParameterProxy(path) { DataSource = _serverPrefix, Server = parameter.Server };
            if (ParameterValue != null)
            {
                otherParameter.Set(ParameterValue);
            }
            else
            {
                MsgLog.LogDebugMessage("DisplayButtonParameter: parameterValue was null in SetValue: path='" + path+"'");
            }
        }

        #endregion

        #region Event methods

        public void Advice(IParameterUser parameterUser)
        {
            // The new subscriber, and any earlier ones, immediately receive the current state.
            OnParameterChanged += parameterUser.OnParameterChanged;
            NotifyChanges();
        }

        public void Advice(IParameterValidationUser parameterValidationUser)
        {
            // Sends the current minimum and maximum straight away, so the new subscriber starts
            // with valid limits.
            OnParameterValidationChanged += parameterValidationUser.OnParameterValidationChanged;
            NotifyValdationChanges();
        }

        /// <summary>
        /// Execute the action defined for this button
        /// </summary>
        public virtual void DoCommand()
        {
        }

        public void Initialize()
        {
            if (parameter != null)
            {
                // Uses the path read from the XML "name" attribute.
                parameter.Initialize(_parameterName);
            }
        }

        public void OnLanguageChanged(object sender, EventArgs e)
        {
            // Translates the kept untranslated text again and notifies only when the result
            // differs; displayValueWithoutUnit is left as it was.
            var oldString = _parameterStringValue;
            _parameterStringValue = GetString(UntranslatedValue);
            if (oldString != _parameterStringValue)
            {
                NotifyChanges();
            }
        }

        public void OnUnitChange(object sender, EventSubscriptionArgs eventArgs)
        {
            // Reacts only to the "UnitChange" subscription. It reformats the current value,
            // notifies, then sends the list in the new unit and moves the selection to the nearest
            // value.
            var subscriptionName = eventArgs.Name;
            if (subscriptionName == "UnitChange")
            {
                displayValueWithoutUnit = Unit.DisplayValueWithoutUnit(ParameterValue);
                NotifyChanges();
                SetUnitValueList(true);
            }
        }

        private void SetUnitValueList(bool setValueToNearest)
        {
            // Writes the unit's values as the ValueList attribute joined by ';', e.g. 1, 2, 5 →
            // "1;2;5". It does nothing without a list or when the unit list is empty.
            if (List != null)
            {
                var valueList = List.GetUnitValueList(Unit);
                if (valueList != null && valueList.Count > 0)
                {
                    SetAttribute("ValueList", string.Join(";", valueList.ToArray()));
                    List.SelectNearest(Unit, setValueToNearest);
                }
            }
        }
        #endregion

        #region Misc public properties

        /// <summary>
        /// Set from the XML and from a two-entry ValueList; the value mapping reads _falseTrueText,
        /// not this property.
        /// </summary>
        public string FalseTrueText { get; set; }

        /// <summary>
        /// Null when the XML gives no "multiplyFactor".
        /// </summary>
        public double? MultiplyFactor
        {
            get { return _multiplyFactor; }
            set { _multiplyFactor = value; }
        }
        #endregion
    }
}

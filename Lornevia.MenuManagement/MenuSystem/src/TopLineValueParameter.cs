/*
 * Drives one value shown in a top line: its label, value text, unit, tool tip, visibility and
 * colour, all raised through PropertyChanged for binding. The constructor reads the prefix, name,
 * unit and unit alignment attributes from the value node, plus a child Parameter element. Values
 * then arrive by one of two routes. When the locator supplies an IServiceProvider, a menu display
 * value created by MenuAdministrator reports changes through its event. Otherwise a button
 * parameter calls OnParameterChanged. The input status picks one of four brushes that
 * SetValueBrushes loads from application resources. Skin changes reload the brushes and reapply a
 * colour from the last status, and language changes retranslate the label, tool tip and unit.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement
{
  public class TopLineValueParameter : IParameterUser, ILanguageUser, INotifyPropertyChanged, IScreenOpacity, ISkinUser
  {
    private readonly ILanguageManager _languageManager;
    private readonly string _untranslatedPrefix;
    private readonly string _untranslatedName;
    private string _untranslatedUnit = "";
    /// <summary>
    /// These defaults only hold until SetValueBrushes replaces them from the resources at the end
    /// of the constructor.
    /// </summary>
    private Brush _validValueBrush = Brushes.White;
    private Brush _timeoutValueBrush = Brushes.Gray;
    private Brush _degrayedValueBrush = Brushes.White;
    private Brush _manualValueBrush = Brushes.Yellow;
    private string _toolTipText = "";
    private string _unitText = "";
    private VerticalAlignment _unitVerticalAlignment = VerticalAlignment.Bottom;
    private string _valueText = "";
    private Visibility _valueVisibility;
    private string _labelText = "";
    private double _screenCurtainOpacity;
    private Brush _valueColour;
    private bool _isManual;

    public string ToolTipText
    {
      get
      {
        return _toolTipText;
      }
      set
      {
        _toolTipText = value;
        Notify("ToolTipText");
      }
    }

    public string UnitText
    {
      get
      {
        return _unitText;
      }
      set
      {
        _unitText = value;
        Notify("UnitText");
      }
    }

    public VerticalAlignment UnitVerticalAlignment
    {
      get
      {
        return _unitVerticalAlignment;
      }
      set
      {
        _unitVerticalAlignment = value;
        Notify("UnitVerticalAlignment");
      }
    }

    public string ValueText
    {
      get
      {
        return _valueText;
      }
      set
      {
        _valueText = value;
        Notify("ValueText");
      }
    }

    public string LabelText
    {
      get
      {
        return _labelText;
      }
      set
      {
        _labelText = value;
        Notify("LabelText");
      }
    }

    public string LabelTranslated { get; set; }

    /// <summary>
    /// Controls visibility of ValueText and unit.
    /// </summary>
    public Visibility ValueVisibility
    {
      get
      {
        return _valueVisibility;
      }
      set
      {
        _valueVisibility = value;
        Notify("ValueVisibility");
      }
    }

    public double ScreenCurtainOpacity
    {
      get
      {
        return _screenCurtainOpacity;
      }
      set
      {
        _screenCurtainOpacity = value;
        Notify("ScreenCurtainOpacity");
      }
    }

    public Brush ValueColour
    {
      get { return _valueColour; }
      // Raises a notification only when the brush actually changes, so repeated updates with the
      // same status do not trigger rebinding.
      set { if (!Equals(_valueColour, value)) { _valueColour = value; Notify("ValueColour"); } }
    }

    #region Contructor
    public TopLineValueParameter(IMenuItemNode menuItemNode, XmlNode valueNode, IServiceLocator locator)
    {
      TimeOutSignalled = menuItemNode.TimeoutSignalled;  // If menuItemNode.TimeOutSignalled = false, SetValueBrushes() will determine which color is Disabled/Signalled
      menuItemNode.OnTitleChanged += menuItemNode_OnTitleChanged;

      // Each default is the field's current value: null for prefix and name, and an empty string
      // for unit.
      _untranslatedPrefix = (XmlUtilities.GetXmlAttribute(valueNode, "prefix", _untranslatedPrefix));
      _untranslatedName = (XmlUtilities.GetXmlAttribute(valueNode, "name", _untranslatedName));
      _untranslatedUnit = (XmlUtilities.GetXmlAttribute(valueNode, "unit", _untranslatedUnit));
      // Matching ignores case. Any other value, or a missing attribute, falls back to Bottom.
      switch (XmlUtilities.GetXmlAttribute(valueNode, "unitVerticalAlignment", "bottom").ToLower())
      {
        case "top":
          UnitVerticalAlignment = VerticalAlignment.Top;
          break;
        case "center":
          UnitVerticalAlignment = VerticalAlignment.Center;
          break;
        default:
          UnitVerticalAlignment = VerticalAlignment.Bottom;
          break;
      }

      // If there is no Parameter child, UnitType keeps its current value and node is null for the
      // calls below.
      var node = valueNode.SelectSingleNode("Parameter");
      if (node != null)
        UnitType = XmlUtilities.GetXmlAttribute(node, "unitType", UnitType) ;

      var serviceProvider = locator.LocateService(typeof(IServiceProvider)) as IServiceProvider;
      if (serviceProvider != null)
      {
        var displayValue = (MenuValue.MenuAdministrator.CreateMenuDisplayValue(node, serviceProvider));
        displayValue.Load(valueNode, null);
        // The display value is not kept in a field. Updates reach this object only through the
        // subscribed handler.
        displayValue.OnMenuDisplayValueChanged += menuDisplayValue_OnMenuDisplayValueChanged;
      }
      else
        Parameter = ParameterHelperMethods.MakeParameter(this, node, locator);

      // languageManager
      _languageManager = locator.LocateService(typeof (ILanguageManager)) as ILanguageManager;
      if (_languageManager != null) _languageManager.Advice(this);
      // Sets the initial label, tool tip and unit once the language manager is known.
      UpdateTexts();

      // skinManager
      var skinManager = (locator.LocateService(typeof(ISkinManager)) as ISkinManager);
      if (skinManager != null) skinManager.Advice(this);
      // ValueColour stays null until the first value update or skin change assigns one of these
      // brushes.
      SetValueBrushes();

      ScreenOpacity = new ScreenOpacity(locator, this);
    }
    #endregion


    #region privat functions
    private bool TimeOutSignalled { get; set; }  // Determines if ValueText should be _toucable or _timeoutValue color
    private void menuItemNode_OnTitleChanged(object sender, EventArgs e) { }
    private Enum LastInputStatus { get; set; }

    private IDisplayButtonParameter Parameter { get; set; }
    #endregion

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected void Notify(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    #endregion

    #region IParameterUser Members

    public string LanguageNamespace { get; set; }
    public string UnitType { get; set; }
    #endregion

    #region IScreenOpacity Members

    public ScreenOpacity ScreenOpacity { get; set; }
    #endregion

    private void menuDisplayValue_OnMenuDisplayValueChanged(IMenuDisplayValueEvent menuDisplayValue, UpdateSource updateSource)
    {
      ValueText = menuDisplayValue.ValueText;
      UnitText = menuDisplayValue.Unit;
      ValueVisibility = menuDisplayValue.IsVisible ? Visibility.Visible : Visibility.Collapsed;
      // Statuses other than these three leave the colour unchanged, but LastInputStatus below
      // still records them.
      switch (menuDisplayValue.InputStatus)
      {
        case InputStatus.Ok:
          ValueColour = _validValueBrush;
          break;
        case InputStatus.TimeOut:
          ValueColour = _timeoutValueBrush;
          break;
        case InputStatus.Degrayed:
          ValueColour = _degrayedValueBrush;
          break;
      }
      LastInputStatus = menuDisplayValue.InputStatus;
      _isManual = menuDisplayValue.IsManual;
      // An empty tool tip keeps the previous one, for example the translated name set by
      // UpdateTexts.
      if (!string.IsNullOrEmpty(menuDisplayValue.ToolTip))
        ToolTipText = menuDisplayValue.ToolTip;

      // Applied after the status switch, so a manual value always shows the manual brush whatever
      // its status.
      if (_isManual)
        ValueColour = _manualValueBrush;
    }

    public void OnParameterChanged(object sender, ButtonParameterEventArgs e)
    {
      // Visibility is updated for every status, even those the switch below ignores.
      ValueVisibility = (e.Locked ? Visibility.Collapsed : Visibility.Visible);
      // Only these three statuses update the text, unit, colour and LastInputStatus. Any other
      // status leaves them as they were.
      switch (e.InputStatus)
      {
        case InputStatus.Ok:
          UpdateOkValue(e);
          ValueColour = _validValueBrush;
          LastInputStatus = e.InputStatus;
          break;
        case InputStatus.TimeOut:
          UpdateOkValue(e);
          ValueColour = _timeoutValueBrush;
          LastInputStatus = e.InputStatus;
          break;
        case InputStatus.Degrayed:
          UpdateOkValue(e);
          ValueColour = _degrayedValueBrush;
          LastInputStatus = e.InputStatus;
          break;
      }
    }

    private void UpdateOkValue(ButtonParameterEventArgs e)
    {
      ValueText = e.Value;
      if (string.IsNullOrEmpty(_untranslatedUnit))
      {
        _untranslatedUnit = e.Unit;
      }
      else if (_untranslatedName != e.Unit)
      {
        _untranslatedUnit = e.Unit;
      }
      // Translated when a language manager exists, otherwise shown as received.
      UnitText =_languageManager != null ? _languageManager.GetString(_untranslatedUnit) : _untranslatedUnit;
    }

    #region ILanguageUser Members

    public void OnLanguageChanged(object sender, EventArgs e)
    {
      UpdateTexts();
    }

    /// <summary>
    /// Without a language manager nothing is set here, so the label stays empty and the tool tip
    /// stays empty until a value supplies one.
    /// </summary>
    private void UpdateTexts()
    {
      if (_languageManager != null)
      {
        // The label uses the prefix when one was read, and falls back to the name when
        // _untranslatedPrefix is null.
        LabelText = (_languageManager.GetString(_untranslatedPrefix ?? _untranslatedName));
        ToolTipText = (_languageManager.GetString(_untranslatedName));
        UnitText = (_languageManager.GetString(_untranslatedUnit));
      }
    }
    #endregion

    #region ISkinUser Members
    public void InitializeSkin(ISkinManager skinManager)
    {
      //Allt skin arbeid er innlagt i egen metode da denne også må kalles for å sette riktig stil når Signaled går over til Timeout.
    }
    #endregion

    private void SetValueBrushes()
    {
      // TimeOutSignalled is fixed in the constructor, so each reload picks the same timeout
      // resource key.
      if (TimeOutSignalled)
        _timeoutValueBrush = Application.Current.Resources["LevelOneValueSignalledColor"] as Brush;  // If ValueText is _toucable, the disabled color is LevelOneValueSignalledColor instead of LevelOneValueDisabledColor
      else
        _timeoutValueBrush = Application.Current.Resources["LevelOneValueDisabledColor"] as Brush;

      _validValueBrush = Application.Current.Resources["LevelOneValueColor"] as Brush;
      _degrayedValueBrush = Application.Current.Resources["LevelOneValueDegrayedColor"] as Brush;
      _manualValueBrush = Application.Current.Resources["LevelOneValueManualColor"] as Brush;
    }

    public void OnSkinChanged(object sender, EventArgs e)
    {
      SetValueBrushes();
      // A manual value takes the manual brush. Otherwise no status yet (null), Ok or Degrayed give
      // the valid brush, and any other status, such as TimeOut, gives the timeout brush.
      if (_isManual)
        ValueColour = _manualValueBrush;
      else
        ValueColour = (LastInputStatus == null || LastInputStatus.Equals(InputStatus.Ok) || LastInputStatus.Equals(InputStatus.Degrayed)) ? _validValueBrush : _timeoutValueBrush;
    }


  }
}

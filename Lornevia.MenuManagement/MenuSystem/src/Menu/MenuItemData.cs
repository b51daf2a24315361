/*
 * Acts as the bindable view model for one menu entry, built from a MenuItem XML node. LoadData
 * reads the entry's height, title position, skin and language services, its button names and a
 * parameter node, and it keeps the nested context menu items. Increment and Decrement then forward
 * to that parameter. The language and skin managers call back OnLanguageChanged and OnSkinChanged
 * to refresh the title and cursors, and OnParameterChanged turns enable and visibility reports
 * into IsEnabled and ItemVisibility. Most display properties raise PropertyChanged through Notify
 * so bound views update, and subclasses extend the overridable methods using the protected fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
  public class MenuItemData : INotifyPropertyChanged, IMenuItemData, IParameterUser, ILanguageUser, IScreenOpacity, ISkinUser
  {
    private string _title;
    private Visibility _itemVisibility;
    /// <summary>
    /// Built by LoadData from the button's parameter node and null when there is none; each method
    /// here that uses it checks for null first.
    /// </summary>
    protected IDisplayButtonParameter Parameter;
    protected ILanguageManager LanguageManager;
    protected string LanguageNamespace;
    protected string LanguageKey;
    private string _untranslatedName;
    protected string _untranslatedLongName;
    private IServiceLocator _locator;
    /// <summary>
    /// Set from the parameter node's cursor attribute; values other than Arrow or Wait leave it
    /// unchanged, and it starts false.
    /// </summary>
    protected bool HasWaitCursor;
    private Visibility _leftVisibility;
    protected ISkinManager SkinManager;
    private VerticalAlignment _titlePosition;
    private readonly MenuItemSizes _menuItemSizes;
    private double _screenCurtainOpacity;
    private bool _hasError;
    private DrawingImage _leftButtonIconNormal;
    private DrawingImage _leftButtonIconDisabled;
    private DrawingImage _centerButtonIconNormal;
    private DrawingImage _centerButtonIconDisabled;
    private DrawingImage _rightButtonIconNormal;
    private DrawingImage _rightButtonIconDisabled;
    private bool _isEnabled = true;
    /// <summary>
    /// Pushed into the parameter's display value by SetValue; this class never changes it from
    /// empty, so subclasses keep it current.
    /// </summary>
    protected string TheValue = "";
    protected string TheUnit = "";
    private Visibility _rightVisibility = Visibility.Hidden;
    /// <summary>
    /// Starting values only: LoadCursors reassigns all five cursor fields once a parameter node is
    /// read or the skin changes.
    /// </summary>
    private Cursor _itemCursor = OurCursors.Arrow;
    protected Cursor CursorArrow = OurCursors.Arrow;
    protected Cursor CursorWait = OurCursors.Processing;
    protected Cursor CursorAccelerate = OurCursors.ArrowFastScroll;
    private Cursor _accelerateCursor = Cursors.Arrow;
    private bool _canClose = true;
    /// <summary>
    /// Appended on every read of Title but never stored in _title, and changing it raises no
    /// notification.
    /// </summary>
    protected string TitleTail = "";
    /// <summary>
    /// Read from the parameter node's listItemsNoClose attribute; nothing in this class reads it.
    /// </summary>
    protected string ListItemsNoClose = "";
    /// <summary>
    /// Defaults until LoadData copies in the sizes given to the constructor; the two margins are
    /// never overwritten here.
    /// </summary>
    private double _titleHeight = 20d;
    private double _valueHeight = 20d;
    private Thickness _marginThreePartiteLeft = new Thickness(20d);
    private Thickness _marginThreePartiteRight = new Thickness(20d);
    private double _unitHeight = 20d;
    /// <summary>
    /// Maps each reported SelectedIndex to the last Enabled flag received for it; see
    /// EnableParameterChanged.
    /// </summary>
    protected Dictionary<int, bool> EnabledList = new Dictionary<int, bool>(2);

    /// <summary>
    /// A null sizes argument falls back to a centred title with heights of 28 for title, value and
    /// unit.
    /// </summary>
    public MenuItemData(IParamStg stateStorage, MenuItemSizes menuItemSizes)
    {
      HasContext = false;
      StateStorage = stateStorage;
      _menuItemSizes = menuItemSizes ?? new MenuItemSizes(VerticalAlignment.Center, 28d, 28d, 28d);
    }

    public IParamStg StateStorage { get; set; }

    public IServiceLocator Locator
    {
      get { return _locator; }
      set { _locator = value; }
    }

    public bool HasContext { get; set; }

    public XmlNodeList SubMenuItems { get; private set; }

    public double ScreenCurtainOpacity
    {
      get { return _screenCurtainOpacity; }
      set
      {
        _screenCurtainOpacity = value;
        Notify("ScreenCurtainOpacity");
      }
    }

    public Cursor ItemCursor
    {
      get { return _itemCursor; }
      set
      {
        _itemCursor = value;
        Notify("ItemCursor");
      }
    }

    public Cursor AccelerateCursor
    {
      get { return _accelerateCursor; }
      set
      {
        _accelerateCursor = value;
        Notify("AccelerateCursor");
      }
    }

    public bool CanClose
    {
      get { return _canClose; }
      set
      {
        _canClose = value;
        Notify("CanClose");
      }
    }

    /// <summary>
    /// Only subclasses can set this, so it is false until they do; LoadCursors uses it to choose
    /// the accelerate cursor.
    /// </summary>
    public bool CanScroll { get; protected set; }

    public bool HasError
    {
      get { return _hasError; }
      set
      {
        _hasError = value;
        Notify("HasError");
      }
    }

    public Visibility LeftVisibility
    {
      get { return _leftVisibility; }
      set
      {
        _leftVisibility = value;
        Notify("LeftVisibility");
      }
    }

    public Visibility RightVisibility
    {
      get { return _rightVisibility; }
      set
      {
        _rightVisibility = value;
        Notify("RightVisibility");
      }
    }

    /// <summary>
    /// Reads return the stored title plus TitleTail, so with a stored title "Depth" and a tail " m"
    /// the getter yields "Depth m".
    /// </summary>
    public string Title
    {
      get { return _title + TitleTail; }
      set
      {
        _title = value;
        Notify("Title");
      }
    }

    public bool IsEnabled
    {
      get { return _isEnabled; }
      set
      {
        _isEnabled = value;
        Notify("IsEnabled");
      }
    }

    public Visibility ItemVisibility
    {
      get { return _itemVisibility; }
      set
      {
        _itemVisibility = value;
        Notify("ItemVisibility");
      }
    }

    /// <summary>
    /// Reads the namespace and languageKey attributes and registers this item with the language
    /// manager through Advice. When the locator is null, the LanguageManager found earlier stays in
    /// place.
    /// </summary>
    private void LanguageInitialization(IServiceLocator locator, XmlNode buttonNode)
    {
      LanguageNamespace = XmlUtilities.GetXmlAttribute(buttonNode, "namespace");
      LanguageKey = XmlUtilities.GetXmlAttribute(buttonNode, "languageKey");
      if (locator != null)
      {
        LanguageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
      }
      if (LanguageManager != null)
      {
        LanguageManager.Advice(this);
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The name must match a bound property exactly, or the binding does not refresh.
    /// </summary>
    public void Notify(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    public event BlinkChanged OnBlinkChanged;

    /// <summary>
    /// Raises OnBlinkChanged only when there is a listener and a parameter, tagging the event with
    /// the parameter's name.
    /// </summary>
    protected void BlinkHasChanged(ButtonParameterEventArgs e)
    {
      if (OnBlinkChanged != null && Parameter != null)
      {
        OnBlinkChanged(this, new BlinkChangedEventArgs(Parameter.Name, e.Blink));
      }
    }

    /// <summary>
    /// Fills the item from its MenuItem node in a fixed order: sizes, skin registration, button
    /// names and language, cursors and parameter, then enable subscriptions and context items.
    /// </summary>
    public virtual void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
    {
      // The ScreenOpacity object is created with this item as its IScreenOpacity target; this
      // method does not keep a reference to it.
      new ScreenOpacity(locator, this);
      XmlAttribute heightAttribute = menuItemNode.Attributes["height"];
      // A height attribute is converted by WpfScreenMeasure.Dimension; without one the caller's
      // defaultHeight is used.
      ItemHeight = heightAttribute != null ? WpfScreenMeasure.Dimension(heightAttribute.Value) : defaultHeight;
      // Sizes are copied before the button is read so that a textPosition attribute can override
      // the title position.
      TitlePosition = _menuItemSizes.TitlePosition;
      TitleHeight = _menuItemSizes.TitleHeight;
      ValueHeight = _menuItemSizes.ValueHeight;
      UnitHeight = _menuItemSizes.UnitHeight;
      _locator = locator;
      if (locator != null)
      {
        SkinManager = locator.LocateService(typeof(ISkinManager)) as ISkinManager;
      }
      if (SkinManager != null)
      {
        SkinManager.Advice(this);
      }
      XmlNode buttonNode = menuItemNode.SelectSingleNode("Button");
      if (buttonNode != null)
      {
        XmlAttribute textPosition = buttonNode.Attributes["textPosition"];
        if (textPosition != null)
        {
          // Only TopCenter and MiddleCenter are recognised; any other value keeps the position
          // taken from the sizes object.
          switch (textPosition.Value)
          {
            case "TopCenter":
              TitlePosition = VerticalAlignment.Top;
              break;
            case "MiddleCenter":
              TitlePosition = VerticalAlignment.Center;
              break;
          }
        }
        _untranslatedName = XmlUtilities.GetXmlAttribute(buttonNode, "name");
        _untranslatedLongName = XmlUtilities.GetXmlAttribute(buttonNode, "longName");
        LanguageInitialization(locator, buttonNode);
        // Looks for Parameter first, then ParameterList, then Dialog/Parameter; the first one
        // found wins.
        XmlNode parameterNode = buttonNode.SelectSingleNode("Parameter") ?? buttonNode.SelectSingleNode("ParameterList");
        if (parameterNode == null)
        {
          parameterNode = buttonNode.SelectSingleNode("Dialog/Parameter");
        }
        if (parameterNode != null)
        {
          XmlAttribute cursorAttribute = parameterNode.Attributes["cursor"];
          if (cursorAttribute != null)
          {
            switch (cursorAttribute.Value)
            {
              case "Arrow":
                HasWaitCursor = false;
                break;
              case "Wait":
                HasWaitCursor = true;
                break;
            }
          }
          // Runs before the parameter is built, so ItemCursor is back to the arrow.
          LoadCursors();
          Parameter = ParameterHelperMethods.MakeParameter(this, parameterNode, locator);
          ListItemsNoClose = XmlUtilities.GetXmlAttribute(parameterNode, "listItemsNoClose");
        }
      }
      // Runs even when the node has no Button child.
      ParameterHelperMethods.SubscribeToEnableParameters(this, menuItemNode, locator);
      // SelectNodes returns an empty list, not null, when there are no context items.
      SubMenuItems = menuItemNode.SelectNodes("Button/Context/MenuItem");
    }

    /// <summary>
    /// The wait cursor appears only for a list parameter with HasWaitCursor set when a higher index
    /// exists, so with Count 3 and SelectedIndex 2 the cursor stays unchanged. The method always
    /// returns true.
    /// </summary>
    public virtual bool Increment(Accelerate accelerate)
    {
      if (Parameter != null)
      {
        if (Parameter.ParameterList != null && HasWaitCursor && Parameter.ParameterList.SelectedIndex < Parameter.ParameterList.Count - 1)
        {
          ItemCursor = CursorWait;
        }
        Parameter.Increment(accelerate);
      }
      return true;
    }

    /// <summary>
    /// Mirrors Increment: at SelectedIndex 0 there is nothing below, so no wait cursor is shown.
    /// The method always returns true.
    /// </summary>
    public virtual bool Decrement(Accelerate accelerate)
    {
      if (Parameter != null)
      {
        if (Parameter.ParameterList != null && HasWaitCursor && Parameter.ParameterList.SelectedIndex > 0)
        {
          ItemCursor = CursorWait;
        }
        Parameter.Decrement(accelerate);
      }
      return true;
    }

    /// <summary>
    /// Writes TheValue when the parameter has no list, when the list's Auto is unset, or when Auto
    /// is 0; any other Auto value leaves the display alone. valueText is not read, and the result
    /// is always true.
    /// </summary>
    public bool SetValue(string valueText = null)
    {
      if (Parameter != null)
      {
        if (Parameter.ParameterList == null || !Parameter.ParameterList.Auto.HasValue)
        {
          Parameter.DisplayValueWithoutUnit = TheValue;
        }
        else if (Parameter.ParameterList.Auto.Value == 0)
        {
          Parameter.DisplayValueWithoutUnit = TheValue;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns the parameter's InternalValue, or an empty string when there is no parameter.
    /// </summary>
    public string GetValue()
    {
      if (Parameter != null)
      {
        return Parameter.InternalValue;
      }
      return "";
    }

    public virtual void DoCommand()
    {
    }

    /// <summary>
    /// Shows the arrow on the side away from the menu. Other positions, or a sender that is not an
    /// IMenuSystem, leave both visibilities unchanged.
    /// </summary>
    public void OnMenuPositionChanged(object sender, EventArgs e)
    {
      IMenuSystem menuSystem = sender as IMenuSystem;
      if (menuSystem != null)
      {
        switch (menuSystem.Position)
        {
          case MenuPosition.Left:
            LeftVisibility = Visibility.Hidden;
            RightVisibility = Visibility.Visible;
            break;
          case MenuPosition.Right:
            LeftVisibility = Visibility.Visible;
            RightVisibility = Visibility.Hidden;
            break;
        }
      }
    }

    public void Advice(IParameterValidationUser parameterValidationUser)
    {
      if (Parameter != null)
      {
        Parameter.Advice(parameterValidationUser);
      }
    }

    public DrawingImage LeftButtonIconNormal
    {
      get { return _leftButtonIconNormal; }
      set
      {
        _leftButtonIconNormal = value;
        Notify("LeftButtonIconNormal");
      }
    }

    public DrawingImage LeftButtonIconDisabled
    {
      get { return _leftButtonIconDisabled; }
      set
      {
        _leftButtonIconDisabled = value;
        Notify("LeftButtonIconDisabled");
      }
    }

    public DrawingImage CenterButtonIconNormal
    {
      get { return _centerButtonIconNormal; }
      set
      {
        _centerButtonIconNormal = value;
        Notify("CenterButtonIconNormal");
      }
    }

    public DrawingImage CenterButtonIconDisabled
    {
      get { return _centerButtonIconDisabled; }
      set
      {
        _centerButtonIconDisabled = value;
        Notify("CenterButtonIconDisabled");
      }
    }

    public DrawingImage RightButtonIconNormal
    {
      get { return _rightButtonIconNormal; }
      set
      {
        _rightButtonIconNormal = value;
        Notify("RightButtonIconNormal");
      }
    }

    public DrawingImage RightButtonIconDisabled
    {
      get { return _rightButtonIconDisabled; }
      set
      {
        _rightButtonIconDisabled = value;
        Notify("RightButtonIconDisabled");
      }
    }

    /// <summary>
    /// Raises no notification; LoadData sets it once.
    /// </summary>
    public double ItemHeight { get; set; }

    public VerticalAlignment TitlePosition
    {
      get { return _titlePosition; }
      set
      {
        _titlePosition = value;
        Notify("TitlePosition");
      }
    }

    public double TitleHeight
    {
      get { return _titleHeight; }
      set
      {
        _titleHeight = value;
        Notify("TitleHeight");
      }
    }

    public double ValueHeight
    {
      get { return _valueHeight; }
      set
      {
        _valueHeight = value;
        Notify("ValueHeight");
      }
    }

    public double UnitHeight
    {
      get { return _unitHeight; }
      set
      {
        _unitHeight = value;
        Notify("UnitHeight");
      }
    }

    public Thickness MarginThreePartiteLeft
    {
      get { return _marginThreePartiteLeft; }
      set
      {
        _marginThreePartiteLeft = value;
        Notify("MarginThreePartiteLeft");
      }
    }

    public Thickness MarginThreePartiteRight
    {
      get { return _marginThreePartiteRight; }
      set
      {
        _marginThreePartiteRight = value;
        Notify("MarginThreePartiteRight");
      }
    }

    /// <summary>
    /// e must not be null, because EnableParameterChanged and CheckVisibility both read its fields.
    /// </summary>
    public virtual void OnParameterChanged(object sender, ButtonParameterEventArgs e)
    {
      EnableParameterChanged(e);
      ItemVisibility = CheckVisibility(e);
    }

    /// <summary>
    /// Records the report's flag under its SelectedIndex. The item is enabled only when this report
    /// says enabled and no recorded entry at a key of at least EnableParameter.IndexStartOffset is
    /// false. For example, an enabled report still yields IsEnabled false while an earlier disabled
    /// report at such a key stands.
    /// </summary>
    protected void EnableParameterChanged(ButtonParameterEventArgs e)
    {
      int index = e.SelectedIndex;
      if (!EnabledList.ContainsKey(index))
      {
        EnabledList.Add(index, e.Enabled);
      }
      else
      {
        EnabledList[index] = e.Enabled;
      }
      bool isEnabled = e.Enabled;
      if (isEnabled)
      {
        if (EnabledList.Any(enabled => enabled.Key >= EnableParameter.IndexStartOffset && !enabled.Value))
        {
          isEnabled = false;
        }
      }
      IsEnabled = isEnabled;
    }

    /// <summary>
    /// LoadTexts needs LanguageManager, so nothing happens when no manager was found.
    /// </summary>
    public void OnLanguageChanged(object sender, EventArgs e)
    {
      if (LanguageManager != null)
      {
        LoadTexts();
      }
    }

    /// <summary>
    /// Uses LanguageKey as the lookup key when it is set and the untranslated button name
    /// otherwise; the resulting title still gets TitleTail appended on read.
    /// </summary>
    protected virtual void LoadTexts()
    {
      Title = !string.IsNullOrEmpty(LanguageKey) ? LanguageManager.GetString(LanguageKey) : LanguageManager.GetString(_untranslatedName);
      Notify("ApplyToAllText");
    }

    public void InitializeSkin(ISkinManager skinManager)
    {
    }

    public void OnSkinChanged(object sender, EventArgs e)
    {
      LoadCursors();
    }

    /// <summary>
    /// Also resets ItemCursor to the arrow, which clears any wait cursor that Increment or
    /// Decrement set.
    /// </summary>
    protected void LoadCursors()
    {
      CursorArrow = OurCursors.Arrow;
      CursorWait = OurCursors.Processing;
      CursorAccelerate = OurCursors.ArrowFastScroll;
      ItemCursor = CursorArrow;
      AccelerateCursor = CanScroll ? CursorAccelerate : CursorArrow;
    }

    /// <summary>
    /// Locked takes priority over Visible. Collapsed, unlike Hidden, gives up the item's layout
    /// space in WPF.
    /// </summary>
    private static Visibility CheckVisibility(ButtonParameterEventArgs e)
    {
      if (e.Locked || !e.Visible)
      {
        return Visibility.Collapsed;
      }
      return Visibility.Visible;
    }
  }
}

/*
 * Presents one menu flap: it forwards menu items to an inner panel and exposes bindable state to a
 * check box whose DataContext is this object. Selected drives both the inner panel's visibility
 * and the check box. An icon manager switches the flap between icon mode and text mode, and skin
 * changes re-resolve the icon images from the application resources. Blink requests from several
 * sources are collected so that a one-second timer pulses BlinkOpacity while any source asks to
 * blink. Load must run before AddExtraTitleParameter, because that call uses the stored locator
 * and the extra title is translated through the language manager that Load finds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.MenuManagement.Menu;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement
{
  public class FlapData : INotifyPropertyChanged, IMenuItemPanel, ISkinUser, IIconUser, IScreenOpacity, IParameterUser
  {
    /// <summary>
    /// Inner panel that receives every forwarded menu item. The constructor gives it the menu
    /// system and hides its edge, and Selected sets its visibility.
    /// </summary>
    private readonly IMenuItemPanel _panel;
    private readonly CheckBox _checkBox;

    private string _iconName = "";
    private DrawingImage _flapIconNormal;

    private DrawingImage _flapIconMouseOver;
    private string _name;
    private string _untranslatedName;
    private double _flapButtonHeight = 40.0;
    private Visibility _iconVisibility;

    private Visibility _textVisibility = Visibility.Hidden;
    private string _extraTitle;
    private bool _selected;
    private double _screenCurtainOpacity;
    private readonly DispatcherTimer _blinkTimer = new DispatcherTimer();
    /// <summary>
    /// Holds the last blink flag reported by each source. A source that reports false stays in the
    /// dictionary with false, so the flap keeps blinking while at least one source still holds
    /// true.
    /// </summary>
    private readonly Dictionary<string, bool> _listBlinkParameters = new Dictionary<string, bool>();
    private double _blinkOpacity = 1;
    private ScreenOpacity screenOpacity;

    /// <summary>
    /// The timer is only configured here and not started. Subscribing to the icon manager happens
    /// only when the menu system also implements IIconManager.
    /// </summary>
    public FlapData(IMenuSystem menuSystem, IMenuItemPanel panel, CheckBox checkBox)
    {
      _panel = panel;
      _panel.MenuSystem = menuSystem; 
      _panel.EdgeVisibility = Visibility.Hidden;
      MenuSystem = menuSystem;
      var iconManager = menuSystem as IIconManager;
      if (iconManager != null)
        iconManager.AdviceUseIcon(this);
      _checkBox = checkBox;
      checkBox.DataContext = this;
      _blinkTimer.Tick += BlinkTimerTick;
      _blinkTimer.Interval = new TimeSpan(0, 0, 1);
    }

    public Visibility LevelTwoVisibility { get; set; }

    private void BlinkTimerTick(object sender, EventArgs e)
    {
      // Alternates between 1 and 0.3, so one full pulse (1 → 0.3 → 1) takes two ticks, which is
      // two seconds.
      BlinkOpacity = BlinkOpacity < 1 ? 1 : 0.3;
    }

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;

    protected void Notify(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion

    #region IMenuItemPanel Members

    public void CloseContextAreas()
    {
      _panel.CloseContextAreas();
    }

    public void AddMenuItem(UIElement menuItem, double height, double spaceAfter)
    {
      _panel.AddMenuItem(menuItem, height, spaceAfter);
    }

    /// <summary>
    /// These members report fixed values and ignore assignments, so callers cannot hide, show an
    /// edge on, or block closing of the flap itself.
    /// </summary>
    public bool Visible { get { return true; } set { } }

    public Visibility EdgeVisibility { get { return Visibility.Hidden; } set { } }

    public bool CanClose { get { return true; } set { } }

    public IMenuSystem MenuSystem { get; set; }

    #endregion

    /// <summary>
    /// Raises no PropertyChanged and sets the check box directly, so the check box reflects the
    /// value even without a binding.
    /// </summary>
    public bool Selected
    {
      get { return _selected; }
      set {
        _selected = value;
        _panel.Visible = value;
        _checkBox.IsChecked = value;
      }
    }

    public double ScreenCurtainOpacity
    {
      get { return _screenCurtainOpacity; }
      set
      {
        _screenCurtainOpacity = value;
        Notify("ScreenCurtainOpacity");
      }
    }

    public string Name
    {
      get { return _name; }
      set
      {
        _name = value;
        // The tool tip carries the name only in icon mode. In text mode the name is already
        // visible and OnUseIcon clears the tool tip.
        if (IconVisibility == Visibility.Visible)
          _checkBox.ToolTip = value;
        Notify("Name");
      }
    }

    public string ExtraTitle
    {
      get { return _extraTitle; }
      set
      {
        _extraTitle = value;
        Notify("ExtraTitle");
      }
    }

    public string UntranslatedName
    {
      get { return _untranslatedName; }
      set
      {
        _untranslatedName = value;
        // Passed to the inner panel's Name. No notification is raised for this property.
        _panel.Name = value;
      }
    }

    #region ISkinUser Members
    public void InitializeSkin(ISkinManager skinManager)
    {
    }
    #endregion

    public string IconName
    {
      get { return _iconName; }
      set
      {
        _iconName = value;
        GetIcons();
      }
    }

    private void GetIcons()
    {
      // Keys are built from IconName plus a suffix, for example "Nav" looks up "NavNormal" and
      // "NavMouseOver". A missing key or a resource that is not a DrawingImage yields null.
      FlapIconNormal = Application.Current.Resources[IconName + "Normal"] as DrawingImage;
      FlapIconMouseOver = Application.Current.Resources[IconName + "MouseOver"] as DrawingImage;
    }

    public void OnSkinChanged(object sender, EventArgs e)
    {
      // Looks the images up again so the icons follow whatever the application resources hold
      // after the skin change.
      GetIcons();
    }

    public double FlapButtonHeight
    {
      get { return _flapButtonHeight; }
      set
      {
        _flapButtonHeight = value;
        Notify("FlapButtonHeight");
      }
    }

    public Visibility IconVisibility
    {
      get { return _iconVisibility; }
      set
      {
        _iconVisibility = value;
        Notify("IconVisibility");
      }
    }

    public Visibility TextVisibility
    {
      get { return _textVisibility; }
      set
      {
        _textVisibility = value;
        Notify("TextVisibility");
      }
    }

    /// <summary>
    /// Senders that are not an IIconManager are ignored, which leaves the current mode unchanged.
    /// </summary>
    public void OnUseIcon(object sender, EventArgs e)
    {
      var iconManager = sender as IIconManager;
      if (iconManager != null)
      {
        if (iconManager.UseIcon)
        {
          IconVisibility = Visibility.Visible;
          TextVisibility = Visibility.Hidden;
          _checkBox.ToolTip = Name;
        }
        else
        {
          IconVisibility = Visibility.Hidden;
          TextVisibility = Visibility.Visible;
          _checkBox.ToolTip = null;
        }
      }
    }

    public DrawingImage FlapIconNormal
    {
      get { return _flapIconNormal; }
      set
      {
        _flapIconNormal = value;
        Notify("FlapIconNormal");
      }
    }

    public DrawingImage FlapIconMouseOver
    {
      get { return _flapIconMouseOver; }
      set
      {
        _flapIconMouseOver = value;
        Notify("FlapIconMouseOver");
      }
    }

    public CheckBox CheckBox
    {
      get { return _checkBox; }
    }

    public void OnBlinkChanged(object sender, BlinkChangedEventArgs e)
    {
      if (_listBlinkParameters.ContainsKey(e.Source))
        _listBlinkParameters[e.Source] = e.Blink;
      else
       _listBlinkParameters.Add(e.Source, e.Blink);
      // Stopping resets the opacity to 1 so the flap does not remain dimmed at 0.3 when the last
      // blink request ends.
      if (FindIfFlapShouldBlink())
        _blinkTimer.Start();
      else
      {
        _blinkTimer.Stop();
        BlinkOpacity = 1;
      }
    }

    public double BlinkOpacity
    {
      get
      {
        return _blinkOpacity;
      }
      set
      {
        _blinkOpacity = value;
        Notify("BlinkOpacity");
      }
    }

    private bool FindIfFlapShouldBlink()
    {
      foreach (var blink in _listBlinkParameters.Values)
      {
        if (blink)
          return true;
      }
      return false;
    }

    #region IScreenOpacity Members
    public IServiceLocator _locator;
    private ILanguageManager _languageManager;

    /// <summary>
    /// A null locator leaves the language manager unset, so extra titles are then shown
    /// untranslated. ScreenOpacity is still created with that locator.
    /// </summary>
    internal void Load(IServiceLocator locator)
    {
      _locator = locator;
      if (_locator != null)
        _languageManager = _locator.LocateService(typeof (ILanguageManager)) as ILanguageManager;
      screenOpacity = new ScreenOpacity(locator, this);
    }
    #endregion

    private IDisplayButtonParameter _extraTitleParameter;

    public void AddExtraTitleParameter(XmlNode parameterNode)
    {
      // This object is passed as the parameter user, so value changes arrive through
      // OnParameterChanged.
      _extraTitleParameter = ParameterHelperMethods.MakeParameter(this, parameterNode, _locator);
    }

    public void OnParameterChanged(object sender, ButtonParameterEventArgs e)
    {
      // Falls back to the raw value when no language manager was found in Load.
      ExtraTitle = _languageManager != null ? _languageManager.GetString(e.Value) : e.Value;
    }
  }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    ///     Helper class for allowing "programatically" created buttons to inherit the correct button appearance
    ///     General pattern for using it:
    ///     
    /// button.Background = null;
    /// button.BorderBrush = null;
    /// button.Style = (Style)this.TryFindResource("NormalLorneviaButtonStyle");
    /// </summary>
    public class ButtonBuilder : INotifyPropertyChanged, ISkinUser, IScreenOpacity, IParameterUser, IButtonBuilder
    {
        #region Standard Values
        /// <summary>
        /// Default factor passed by constructors without a factor argument. Each builder keeps
        /// its own factor in _instanceHeightToWidthFactor.
        /// </summary>
        private static double _heightToWidthFactor = 0.7;
        private double _instanceHeightToWidthFactor = _heightToWidthFactor;
        #endregion Standard Values
        #region Fields
        /// <summary>
        /// Keyed by icon set name. Adding a name twice throws, so both sets given to one builder
        /// need different names. Sets built from two icon strings are always named "first".
        /// </summary>
        private readonly Dictionary<string, IIconSet> _iconSets = new Dictionary<string, IIconSet>(2);
        private double _buttonHeight;
        private DrawingImage _buttonIconDisabled;
        private DrawingImage _buttonIconNormal;

        private bool _enabled = true;
        private bool _isChecked;
        private IServiceLocator _locator;
        private double _screenCurtainOpacity;
        private IServiceProvider _serviceProvider;
        private string _toolTip = "";
        private Visibility _visibility;
        private RelayCommand _command;
        private Action<object> _executeMethod;

        /// <summary>
        /// Stays 40 only if construction returns early on a null element; otherwise it is replaced
        /// by height times the factor.
        /// </summary>
        private double _buttonWidth = 40;
        private string _selectedIconSet = "";
        #endregion Fields

        #region Constructors
        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service locator
        /// </summary>
        /// <param name="locator">Service locator</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="normalIcon">icon to use in normal mode</param>
        /// <param name="disabledIcon">icon to use in normal, disabled mode</param>
        /// <param name="heightToWidthFactor"></param>
        public ButtonBuilder(IServiceLocator locator, FrameworkElement control, double height, string normalIcon, string disabledIcon, double heightToWidthFactor) : this(locator, control, height, new IconSet("first", normalIcon, disabledIcon), null, heightToWidthFactor)
        {
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service locator
        /// </summary>
        /// <param name="locator">Service locator</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        ///
        /// <param name="normalIcon">icon to use in normal mode</param>
        /// <param name="disabledIcon">icon to use in normal, disabled mode</param>
        public ButtonBuilder(IServiceLocator locator, FrameworkElement control, double height, string normalIcon, string disabledIcon) : this(locator, control, height, new IconSet("first", normalIcon, disabledIcon), null, _heightToWidthFactor)
        {
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service locator
        /// </summary>
        /// <param name="locator">Service locator</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="firstIconSet"></param>
        /// <param name="secondIconSet"></param>
        public ButtonBuilder(IServiceLocator locator, FrameworkElement control, double height, IIconSet firstIconSet, IIconSet secondIconSet) : this(locator, control, height, firstIconSet, secondIconSet, _heightToWidthFactor)
        {
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="normalIcon">icon to use in normal mode</param>
        /// <param name="disabledIcon">icon to use in normal, disabled mode</param>
        /// <param name="heightToWidthFactor"></param>
        public ButtonBuilder(IServiceProvider serviceProvider, FrameworkElement control, double height, string normalIcon, string disabledIcon, double heightToWidthFactor) : this(serviceProvider, control, height, new IconSet("first", normalIcon, disabledIcon), null, heightToWidthFactor)
        {
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="normalIcon">icon to use in normal mode</param>
        /// <param name="disabledIcon">icon to use in normal, disabled mode</param>
        public ButtonBuilder(IServiceProvider serviceProvider, FrameworkElement control, double height, string normalIcon, string disabledIcon) : this(serviceProvider, control, height, new IconSet("first", normalIcon, disabledIcon), null, _heightToWidthFactor)
        {
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="firstIconSet"></param>
        /// <param name="secondIconSet"></param>
        public ButtonBuilder(IServiceProvider serviceProvider, FrameworkElement control, double height, IIconSet firstIconSet, IIconSet secondIconSet) : this(serviceProvider, control, height, firstIconSet, secondIconSet, _heightToWidthFactor)
        {
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service provider
        /// </summary>
        /// <param name="serviceProvider">Service provider</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="firstIconSet"></param>
        /// <param name="heightToWidthFactor"></param>
        public ButtonBuilder(IServiceProvider serviceProvider, FrameworkElement control, double height, IIconSet firstIconSet, IIconSet secondIconSet, double heightToWidthFactor)
        {
            Initialize(serviceProvider, control, height, firstIconSet, secondIconSet, heightToWidthFactor);
        }

        /// <summary>
        ///     Constructor for the ButtonBuilder class using a service locator
        /// </summary>
        /// <param name="locator">Service locator</param>
        /// <param name="control">frameworkElement to setup as a button (button, menu etc.)</param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="firstIconSet"></param>
        /// <param name="heightToWidthFactor"></param>
        public ButtonBuilder(IServiceLocator locator, FrameworkElement control, double height, IIconSet firstIconSet, IIconSet secondIconSet, double heightToWidthFactor)
        {
            Initialize(locator, control, height, firstIconSet, secondIconSet, heightToWidthFactor);
        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Notify and CheckedChanged fire only when the value actually changes; the binding is
        /// notified before event handlers run.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    Notify("IsChecked");
                    if (CheckedChanged != null)
                        CheckedChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Like IsChecked, repeated assignments of the same value raise neither Notify nor
        /// EnabledChanged.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    Notify("Enabled");
                    if (EnabledChanged != null)
                        EnabledChanged(this, new EventArgs());
                }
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

        public Visibility Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                Notify("Visibility");
            }
        }

        public string ToolTip
        {
            // A null assignment reads back as an empty string, though Notify still fires.
            get { return _toolTip ?? ""; }
            set
            {
                _toolTip = value;
                Notify("ToolTip");
            }
        }

        public double ButtonWidth
        {
            get
            {
                return _buttonWidth;
            }
            set
            {
                _buttonWidth = value;
                Notify("ButtonWidth");
            }
        }

        /// <summary>
        /// Recomputes ButtonWidth from this builder's factor, e.g. 50 * 0.7 = 35. Construction
        /// sets the element height directly and never assigns this property.
        /// </summary>
        public double ButtonHeight
        {
            get
            {
                return _buttonHeight;
            }
            set
            {
                _buttonHeight = value;
                // Goes through the ButtonWidth setter so that bindings receive the width change.
                ButtonWidth = _buttonHeight*_instanceHeightToWidthFactor;
            }
        }

        public DrawingImage ButtonIconNormal
        {
            get
            {
                return _buttonIconNormal;
            }
            set
            {
                _buttonIconNormal = value;
                Notify("ButtonIconNormal");
            }
        }

        public DrawingImage ButtonIconDisabled
        {
            get
            {
                return _buttonIconDisabled;
            }
            set
            {
                _buttonIconDisabled = value;
                Notify("ButtonIconDisabled");
            }
        }
        #endregion Properties

        #region Main Methods

        /// <summary>
        /// Initializes the specified service.
        /// </summary>
        /// <typeparam name="T">Type of the service, either IServiceLocator or IServiceProvider</typeparam>
        /// <param name="service">The service.</param>
        /// <param name="frameworkElement">
        ///     framework of the button you want to create.
        /// </param>
        /// <param name="height">graphic width of the icons</param>
        /// <param name="firstIconSet">icon set to use in normal mode</param>
        /// <param name="secondIconSet">icon set to use in normal, disabled mode</param>
        /// <param name="heightToWidthFactor">The height to width factor.</param>
        private void Initialize<T>(T service, FrameworkElement frameworkElement, double height, IIconSet firstIconSet, IIconSet secondIconSet, double heightToWidthFactor) where T : class
        {
            // Set before the null check, so Name is "Button" even when the rest of initialization
            // is skipped.
            Name = "Button";

            // Written before the null check, so even a failed construction keeps its own factor.
            _instanceHeightToWidthFactor = heightToWidthFactor;

            // With a null element the builder is left without a DataContext target, icons, skin
            // registration or width, and no exception is thrown.
            if (frameworkElement == null)
            {
                MsgLog.LogDebugMessage("ButtonBuilder: Input frameworkElement was null");

                return;
            }

            // Only one of these is expected to match. When both are non-null, the provider branch
            // below wins and the locator is never used for lookup.
            _serviceProvider = service as IServiceProvider;
            _locator = service as IServiceLocator;

            // Bindings in the button's style resolve against this builder, so the property names
            // passed to Notify must match the binding paths.
            frameworkElement.DataContext = this;

            // AddIconSet ignores null, so a missing second set is allowed. A null or duplicate set
            // name throws from the dictionary here.
            AddIconSet(firstIconSet);
            AddIconSet(secondIconSet);

            if (firstIconSet != null)
            {
                // Selecting the first set loads both of its icons immediately, before any skin
                // registration.
                SelectIconSet(firstIconSet.Name);
            }

            // With no service, the button gets no screen dimming or skin tracking, but it still
            // gets its icons and size.
            if (service != null)
            {
                ISkinManager skinManager = null;

                if (_serviceProvider != null)
                {
                    new ScreenOpacity(_serviceProvider, this);
                    skinManager = _serviceProvider.GetService(typeof(ISkinManager)) as ISkinManager;
                }
                else if (_locator != null)
                {
                    new ScreenOpacity(_locator, this);
                    skinManager = _locator.LocateService(typeof(ISkinManager)) as ISkinManager;
                }

                // If no skin manager is registered, OnSkinChanged is never hooked up through here,
                // and the icons stay as first loaded.
                if (skinManager != null)
                {
                    skinManager.Advice(this);
                }
            }

            // Only the height goes to the element; the width reaches it through the ButtonWidth
            // binding. Example: height 40 with factor 0.7 gives width 28.
            frameworkElement.Height = height;
            ButtonWidth = height*_instanceHeightToWidthFactor;
        }

        /// <summary>
        /// Sets can be added after construction, but a name already present throws
        /// ArgumentException.
        /// </summary>
        public void AddIconSet(IIconSet iconSet)
        {
            if (iconSet != null)
            {
                _iconSets.Add(iconSet.Name, iconSet);
            }
        }

        /// <summary>
        /// Unknown names are ignored and keep the current icons. A null name throws from
        /// ContainsKey.
        /// </summary>
        public void SelectIconSet(string name)
        {
            if (_iconSets.ContainsKey(name))
            {
                _selectedIconSet = name;

                // Both icons are fetched again on every call, which is what lets OnSkinChanged
                // pick up the new skin's drawings.
                ButtonIconNormal = IconImages.Get(_iconSets[name].NormalIcon);
                ButtonIconDisabled = IconImages.Get(_iconSets[name].DisabledIcon);
            }
        }

        /// <summary>
        /// Reference to the command created within this button builder. Normally this is used in the XAML markup.
        /// </summary>
        /// <value>
        /// The command associated with this button (if any).
        /// </value>
        public RelayCommand Command => _command ?? (_command = new RelayCommand((param) => { _executeMethod?.Invoke(null);}));

        /// <summary>
        /// Attaches an execute method that will be called when the button is pressed
        /// </summary>
        /// <param name="executeMethod">The execute method that must take an object parameter and return nothing (<c>void</c>).</param>
        public void AttachCommand(Action<object> executeMethod)
        {
            // Can be called before or after Command is first read, because the command's lambda
            // reads this field when it is pressed. Passing null makes presses do nothing. The
            // action always receives null, not the command parameter.
            _executeMethod = executeMethod;
        }

        #endregion Main Methods
        public event PropertyChangedEventHandler PropertyChanged;
        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region ISkinUser Members
        public void InitializeSkin(ISkinManager skinManager)
        {
        }

        /// <summary>
        /// Re-selects the current set so both icons are fetched again after a skin change. If
        /// nothing was ever selected, this has no effect.
        /// </summary>
        public void OnSkinChanged(object sender, EventArgs e)
        {
            SelectIconSet(_selectedIconSet);
        }

        #endregion

        #region IParameterUser Members
        /// <summary>
        /// Parameter changes drive only the enabled state. EnabledChanged fires only if the value
        /// actually differs.
        /// </summary>
        public void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            Enabled = e.Enabled;
        }

        #endregion

        #region IButtonBuilder Members

        public string Name { get; set; }

        #endregion

        #region Events    
       public event EventHandler CheckedChanged;
       public event EventHandler EnabledChanged;
       public event EventHandler VisibilityChanged;

        #endregion Events
    }
}

/*
 * Builds and runs a two-level WPF side menu from an XML configuration. Level-one buttons go into
 * levelOnePanel, and six tabbed level-two panels ("flaps") each hold their own items, with at most
 * one flap open at a time. The host calls LoadConfiguration (item filter names and storage),
 * AcquireServices (skin, language and parameter services) and Load (the XML node) before
 * IComponentRunControl.Start, because Start runs LoadMenus, which reads all of these. Each item is
 * built either through an IMenuAdministrator view model or through the built-in item data classes,
 * depending on whether MenuAdministrator is set. Layout values are bindable properties, UseIcon is
 * published through a ParameterProvider, and the open flap and icon choice persist through
 * LoadState_r and SaveState_r.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.FormsAndControls.CommonWpfControls;

namespace Lornevia.MenuManagement.Menu
{
    public partial class MenuSystem : UserControl, IMenuSystem, IMenu, IComponentRunControl, INotifyPropertyChanged, IPersistStateDN, IComponentInfo, IIconManager, IParameterProviderDN, ILanguageUser
    {
        /// <summary>
        /// Raised by the Position setter; Dialog items built on either level are subscribed to it
        /// through AdvicePosition with their own OnMenuPositionChanged handler.
        /// </summary>
        private delegate void MenuPositionChanged(object sender, EventArgs e);

        private event MenuPositionChanged OnMenuPositionChanged;

        /// <summary>
        /// Raised by the UseIcon setter; IIconUser objects join it through AdviceUseIcon.
        /// </summary>
        private delegate void UseIconChanged(object sender, EventArgs e);

        private event UseIconChanged OnUseIconChanged;

        /// <summary>
        /// Like the other layout properties here, this stores the value and raises PropertyChanged
        /// under its own name so XAML bindings refresh; none of these setters compare with the old
        /// value, so assigning an equal value still notifies.
        /// </summary>
        public double LevelTwoPanelTitleHeight
        {
            get { return _levelTwoPanelTitleHeight; }
            set
            {
                _levelTwoPanelTitleHeight = value;
                Notify(@"LevelTwoPanelTitleHeight");
            }
        }

        public CornerRadius LevelOneCornerRadius
        {
            get { return _levelOneCornerRadius; }
            set
            {
                _levelOneCornerRadius = value;
                Notify(@"LevelOneCornerRadius");
            }
        }

        public CornerRadius LevelTwoCornerRadius
        {
            get { return _levelTwoCornerRadius; }
            set
            {
                _levelTwoCornerRadius = value;
                Notify(@"LevelTwoCornerRadius");
            }
        }

        public CornerRadius LevelOneInnerCornerRadius
        {
            get { return _levelOneInnerCornerRadius; }
            set
            {
                _levelOneInnerCornerRadius = value;
                Notify(@"LevelOneInnerCornerRadius");
            }
        }

        public CornerRadius LevelTwoInnerCornerRadius
        {
            get { return _levelTwoInnerCornerRadius; }
            set
            {
                _levelTwoInnerCornerRadius = value;
                Notify(@"LevelTwoInnerCornerRadius");
            }
        }

        public Thickness LevelOneBackgroundBorderThickness
        {
            get { return _levelOneBackgroundBorderThickness; }
            set
            {
                _levelOneBackgroundBorderThickness = value;
                Notify(@"LevelOneBackgroundBorderThickness");
            }
        }

        public Thickness LevelTwoBackgroundBorderThickness
        {
            get { return _levelTwoBackgroundBorderThickness; }
            set
            {
                _levelTwoBackgroundBorderThickness = value;
                Notify(@"LevelTwoBackgroundBorderThickness");
            }
        }

        public CornerRadius FlapsCornerRadius
        {
            get { return _flapsCornerRadius; }
            set
            {
                _flapsCornerRadius = value;
                Notify(@"FlapsCornerRadius");
            }
        }

        /// <summary>
        /// The menu's width (IMenuSystem): MenuWidth, which the main frame's pinned menu column takes
        /// </summary>
        double IMenuSystem.Width { get { return MenuWidth; } }

        /// <summary>
        /// Read through IMenuSystem.Width; LoadMenus sets it from the XML width attribute.
        /// </summary>
        public double MenuWidth
        {
            get { return _menuWidth; }
            set
            {
                _menuWidth = value;
                Notify(@"MenuWidth");
            }
        }

        public double TopMargin
        {
            get { return _topMargin; }
            set
            {
                _topMargin = value;
                Notify(@"TopMargin");
            }
        }

        /// <summary>
        /// Also pushes the value to every FlapData, so all panels follow the shared visibility that
        /// ActivateFlap chooses.
        /// </summary>
        public Visibility LevelTwoVisibility
        {
            get { return _levelTwoVisibility; }
            set
            {
                _levelTwoVisibility = value;
                foreach (var flap in _levelTwoPanels)
                    flap.LevelTwoVisibility = value;
                Notify(@"LevelTwoVisibility");
            }
        }

        public double BetweenButtonsAndFlaps
        {
            get { return _betweenButtonsAndFlaps; }
            set
            {
                _betweenButtonsAndFlaps = value;
                Notify(@"BetweenButtonsAndFlaps");
            }
        }

        public double FlapsRowHeight
        {
            get { return _flapsRowHeight; }
            set
            {
                _flapsRowHeight = value;
                Notify(@"FlapsRowHeight");
            }
        }

        #region IComponentInfo
        /// <summary>
        /// Gets or sets the name of this component
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets the id of this instance
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Gets or sets the description of this instance
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Get any (sub) components. null if non.
        /// </summary>
        public IEnumerable Children { get { return null; } }
        /// <summary>
        /// Gets the child by its name.
        /// </summary>
        public object GetChildByName(string child)
        {
            // Matches Children returning null: there are no named children to look up.
            return null;
        }
        /// <summary>
        /// Load its configuration based on the Hierarchical Parameter Storage given as input.
        /// </summary>
        /// <param name="stg">the Hierarchical Parameter Storage containing configuration of this component</param>
        /// <returns>true if successfull</returns>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            // On null, _storage and _useMenuItemNames keep their old values; UserControl items
            // later need _storage for their Clone call.
            if (stg == null)
            {
                MsgLog.LogDebugMessage("Input parameter was null in LoadConfiguration.");
                return false;
            }
            _storage = stg;
            // The current _useKeyPad value serves as the default when the key is missing.
            _useKeyPad = stg.GetValue("UseKeyPad", _useKeyPad);
            // Semicolon list of names that UseItem accepts: "A;B" gives {"A","B"}, and a missing
            // key gives {""}, which matches no non-empty useName. The array is static, so every
            // MenuSystem instance shares it and the last call wins.
            _useMenuItemNames = stg.GetValue("UseMenuItemNames", "").Split(';');
            return true;
        }
        /// <summary>
        /// Instruct this component to obtain any services it needs using
        /// the object given as argument.
        /// </summary>
        /// <param name="integrator">the object given as input must implement IServiceProvider</param>
        /// <returns>true if ok</returns>
        public bool AcquireServices(IServiceProvider integrator)
        {
            // Stored before the null check; AddLevelTwoMenuItem later hands this provider to the
            // view models of UserControl items.
            _integrator = integrator;
            if (_integrator == null)
            {
                MsgLog.LogDebugMessage("Input parameter was null in AcquireServices.");
                return false;
            }
            try
            {
                // Load also sets _locator, so whichever of the two runs last decides the locator
                // used when items are built. When a skin manager is found, each of the six flaps
                // is registered with it.
                _locator = new ServiceLocator(integrator);
                // For skin changes
                if (_locator.LocateService(typeof(ISkinManager)) is ISkinManager skinManager)
                    foreach (var flap in _levelTwoPanels)
                        skinManager.Advice(flap);
                // For language changes
                _languageManager = _locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
                // Registers this ILanguageUser; its OnLanguageChanged reloads flap names and the
                // pin tooltip through LoadTexts.
                _languageManager?.Advice(this);
                // A missing parameter server gives null here; InitializeParameters catches and
                // logs its own exceptions, so it does not make this method return false.
                InitializeParameters(_locator.LocateService(typeof(IParameterServer)) as IParameterServer);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while locating services is logged as an error and reported as
                // false.
                MsgLog.LogExMessage(@"ReplayLine: Exception in AcquireServices: ", ex, MessageType.Error, true);
                return false;
            }
        }
        #endregion

        #region IComponentRunControl
        bool IComponentRunControl.Start()
        {
            // Builds every menu item. _menuControlNode must already be set by Load, since
            // LoadMenus calls SelectSingleNode on it.
            LoadMenus();
            return true;
        }
        bool IComponentRunControl.Stop()
        {
            return true;
        }
        bool IComponentRunControl.ReleaseServices()
        {
            return true;
        }
        #endregion

        #region IIConManager
        /// <summary>
        /// If true, show icon instead of text on level one buttons
        /// </summary>
        public bool UseIcon
        {
            // The value lives in _useIconParameter, so reads always reflect the provider
            // parameter.
            get { return _useIconParameter.Value; }
            set
            {
                // Assigning notifies every subscribed icon user, which reads the current state
                // through the getter; the assigned value is not kept in a field.
                if (OnUseIconChanged != null)
                    OnUseIconChanged(this, null);
            }
        }

        public void AdviceUseIcon(IIconUser iconUser)
        {
            // Each call adds another handler, so advising one user twice makes it hear each change
            // twice.
            OnUseIconChanged += iconUser.OnUseIcon;
        }
        #endregion

        #region ILanguageUser
        /// <summary>
        /// This is called when the language changes
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            // Re-translates flap names, the open flap's title and the pin tooltip for the new
            // language.
            LoadTexts();
        }
        #endregion

        /// <summary>
        /// Load the configuration specific for this menu
        /// </summary>
        /// <param name="menuItemNode">The configuration node</param>
        /// <param name="locator">To access services</param>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            // Overwrites any locator set earlier by AcquireServices.
            _locator = locator;

            // Kept for LoadMenus and GetNode; nothing is built until Start.
            _menuControlNode = menuItemNode;
            // Each FlapData gets the locator before any items are added to it.
            foreach (var level in _levelTwoPanels)
                level.Load(locator);
        }
        /// <summary>
        /// Has the platform menu menu items?
        /// </summary>
        public bool HasMenuItems { get { return true; } set { } }
        /// <summary>
        /// Close any open context sensitive areas
        /// </summary>
        public void CloseContextAreas()
        {
            // Closes the level-one panel first, then every flap; ActivateFlap calls this after
            // each flap change.
            levelOnePanel.CloseContextAreas();
            foreach (var level in _levelTwoPanels)
                level.CloseContextAreas();
        }

        public IMenuAdministrator MenuAdministrator { get; set; }

        public MenuPosition Position
        {
            get { return _position; }
            set
            {
                // The event fires before the radii and borders change, so subscribers see the new
                // Position while the shape values are still the old ones.
                _position = value;
                if (OnMenuPositionChanged != null)
                    OnMenuPositionChanged(this, null);
                // CornerRadius takes top-left, top-right, bottom-right, bottom-left and Thickness
                // takes left, top, right, bottom: a Left menu rounds its bottom-right corner and
                // draws right and bottom borders, a Right menu mirrors this to the bottom-left
                // corner and left edge. Any other value leaves the shapes unchanged.
                switch (_position)
                {
                    case MenuPosition.Left:
                        LevelOneCornerRadius = new CornerRadius(0, 0, 5, 0);
                        LevelTwoCornerRadius = new CornerRadius(0, 0, 5, 0);
                        LevelOneInnerCornerRadius = new CornerRadius(0, 0, 4, 0);
                        LevelTwoInnerCornerRadius = new CornerRadius(0, 0, 4, 0);
                        LevelOneBackgroundBorderThickness = new Thickness(0, 0, 1, 1);
                        LevelTwoBackgroundBorderThickness = new Thickness(0, 1, 1, 1);
                        FlapsCornerRadius = new CornerRadius(0, 0, 7, 0);
                        break;
                    case MenuPosition.Right:
                        LevelOneCornerRadius = new CornerRadius(0, 0, 0, 5);
                        LevelTwoCornerRadius = new CornerRadius(0, 0, 0, 5);
                        LevelOneInnerCornerRadius = new CornerRadius(0, 0, 0, 5);
                        LevelTwoInnerCornerRadius = new CornerRadius(0, 0, 0, 5);
                        LevelOneBackgroundBorderThickness = new Thickness(1, 0, 0, 1);
                        LevelTwoBackgroundBorderThickness = new Thickness(1, 1, 0, 1);
                        FlapsCornerRadius = new CornerRadius(0, 0, 0, 7);
                        break;
                }
            }
        }

        public bool MenuIsRight
        {
            get { return _menuIsRight; }
            set
            {
                _menuIsRight = value;
                Notify(@"MenuIsRight");
            }
        }

        /// <summary>
        /// Used while building Dialog items on both levels, so each dialog item hears later
        /// Position changes.
        /// </summary>
        public void AdvicePosition(IMenuItemData menuItemData)
        {
            OnMenuPositionChanged += menuItemData.OnMenuPositionChanged;
        }

        #region IParameterProviderDN

        /// <summary>
        /// Every IParameterProviderDN member forwards unchanged to _parameterProvider, which the
        /// constructor fills with the UseIcon parameter; outside readers and writers of "UseIcon"
        /// therefore reach the same value the UseIcon property reads.
        /// </summary>
        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        { _parameterProvider.CloseSubscriptionEx_r(parameterName, cookie, out result); }
        public void EnumParameters_r(out object enumerator, out int result)
        { _parameterProvider.EnumParameters_r(out enumerator, out result); }
        public void FindParameter_r(string parameterName, out object parameter, out int result)
        { _parameterProvider.FindParameter_r(parameterName, out parameter, out result); }
        public void GetErrorInformation(out string info)
        { _parameterProvider.GetErrorInformation(out info); }
        public void GetFirstParameter_r(out string parameterName, out int result)
        { _parameterProvider.GetFirstParameter_r(out parameterName, out result); }
        public void GetNextParameter_r(out string parameterName, out int result)
        { _parameterProvider.GetNextParameter_r(out parameterName, out result); }
        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        { _parameterProvider.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result); }
        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        { _parameterProvider.GetParameterByTime_r(parameterName, time, out parameterValue, out result); }
        public void GetParameterCount_r(out int count, out int result)
        { _parameterProvider.GetParameterCount_r(out count, out result); }
        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        { _parameterProvider.GetParameter_r(parameterName, out parameterValue, out result); }
        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        { _parameterProvider.SerializeParameterInfo_r(parameterName, storage, out result); }
        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        { _parameterProvider.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result); }
        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        { _parameterProvider.SetParameterByTime_r(parameterName, parameterValue, time, out result); }
        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        { _parameterProvider.SetParameter_r(parameterName, parameterValue, out result); }
        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        { _parameterProvider.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result); }
        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        { _parameterProvider.SubscribeEx_r(parameterName, notificationCallback, cookie, out result); }

        #endregion

        #region IPersistStateDN
        /// <summary>
        /// Make this component load its state from the stream given as input.
        /// </summary>
        /// <param name="pUnkStateContext"></param>
        /// <param name="persistStateFlag"></param>
        /// <param name="pIUnkClientsEnum"></param>
        /// <param name="result"></param>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // The result is always 0, whether or not state was loaded.
            result = 0;
            // Loads only when bit 0 of persistStateFlag is clear; with that bit set the call does
            // nothing.
            if ((persistStateFlag & 1) == 0)
            {
                // Kept in _stateStorage, which every item built afterwards receives as its state
                // storage; items built before this call keep whatever storage was current then.
                _stateStorage = new ParamStg(pUnkStateContext);

                // A missing key defaults to true (icons); assigning goes through the setter and
                // notifies icon users.
                UseIcon = _stateStorage.GetBoolValue(@"UseIcon", true);
                // -1 when no flap was saved, which hides level two; a saved index reopens that
                // flap.
                ActivateFlap(_stateStorage.GetLongValue("ActivateFlapNo", -1));
            }
        }

        /// <summary>
        /// Make this component save its state to the stream given as input.
        /// </summary>
        /// <param name="pUnkStateContext"></param>
        /// <param name="persistStateFlag"></param>
        /// <param name="pIUnkClientsEnum"></param>
        /// <param name="result"></param>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Unlike loading, saving ignores persistStateFlag and always writes.
            result = 0;
            // Replaces _stateStorage with a storage on the save context, which items built later
            // would then use.
            _stateStorage = new ParamStg(pUnkStateContext);

            _stateStorage.SetBoolValue(@"UseIcon", UseIcon);
            // -1 when no flap is open, because closing a flap resets _lastFlapIndex.
            _stateStorage.SetLongValue("ActivateFlapNo", _lastFlapIndex);
        }
        #endregion

        /// <summary>
        /// Handles changes made through the provider: a new UseIcon value goes through the setter
        /// so every icon user hears of it, and other names are ignored.
        /// </summary>
        private void ParameterProviderParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            switch (args.Name)
            {
                case @"UseIcon":
                    UseIcon = _useIconParameter.Value;
                    break;
            }
        }

        public XmlNode GetNode(string nodeName, string attributeWithValue)
        {
            // Null until Load has supplied the node.
            if (_menuControlNode != null)
            {
                // A path starting with "//" searches the whole document that holds the node, not
                // only its subtree. attributeWithValue is inserted as-is, so GetNode("MenuItem",
                // "name='Print'") queries //MenuItem[@name='Print'] and returns the first match or
                // null.
                return _menuControlNode.SelectSingleNode(@"//" + nodeName + "[@" + attributeWithValue + @"]");
            }
            return null;
        }

        /// <summary>
        /// A negative flapIndex closes level two; any other value must index one of the six panels
        /// in _levelTwoPanels.
        /// </summary>
        public void ActivateFlap(int flapIndex)
        {
            // Clears the selection on every flap first, so at most one flap stays selected.
            foreach (var flap in _levelTwoPanels)
                flap.Selected = false;
            if (flapIndex >= 0)
            {
                var flapData = _levelTwoPanels[flapIndex];
                // The title and extra title are set even when the branch below ends up closing the
                // flap.
                levelTwoTitle.Content = flapData.Name;
                levelTwoExtraTitle.DataContext = flapData;
                // Clicking the open flap again closes it: with flap 2 open and visible,
                // ActivateFlap(2) hides level two and records -1, so the next ActivateFlap(2)
                // opens it again.
                if ((flapIndex == _lastFlapIndex) && (LevelTwoVisibility == Visibility.Visible))
                {
                    LevelTwoVisibility = Visibility.Hidden;
                    flapIndex = -1;
                }
                else
                {
                    flapData.Selected = true;
                    LevelTwoVisibility = Visibility.Visible;
                }
                // The extra title follows the level-two visibility only on this path; the negative
                // path leaves it unchanged.
                levelTwoExtraTitle.Visibility = LevelTwoVisibility;
            }
            else
                LevelTwoVisibility = Visibility.Hidden;
            // Used by the toggle above, by SaveState_r and by LoadTexts for the title.
            _lastFlapIndex = flapIndex;

            // Open context areas close on every flap change, including a close.
            CloseContextAreas();
        }

        #region Flaps

        /// <summary>
        /// One handler per flap button in the XAML, each opening its flap by a fixed index that
        /// matches the order of the panels added in the constructor.
        /// </summary>
        private void Flap0Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(0);
        }

        private void Flap1Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(1);
        }

        private void Flap2Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(2);
        }

        private void Flap3Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(3);
        }

        private void Flap4Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(4);
        }

        private void Flap5Click(object sender, RoutedEventArgs e)
        {
            ActivateFlap(5);
        }
        #endregion

        #region Fields

        private double _betweenButtonsAndFlaps = 5;
        private CornerRadius _flapsCornerRadius = new CornerRadius(0, 0, 7, 7);
        private double _flapsRowHeight = 10;

        /// <summary>
        /// -1 means no flap is open.
        /// </summary>
        private int _lastFlapIndex = -1;

        /// <summary>
        /// Sizes for single-line level-one items, centered vertically; the two-line sets below use
        /// top alignment. Values are converted by WpfScreenMeasure.Dimension once, at construction.
        /// </summary>
        readonly MenuItemSizes _levelOneCenteredSizes = new MenuItemSizes(VerticalAlignment.Center,
            WpfScreenMeasure.Dimension(0.016435546875000002),
            WpfScreenMeasure.Dimension(0.01892578125),
            WpfScreenMeasure.Dimension(0.0160869140625));
        private CornerRadius _levelOneCornerRadius = new CornerRadius(5);
        private CornerRadius _levelOneInnerCornerRadius = new CornerRadius(4);
        private Thickness _levelOneBackgroundBorderThickness = new Thickness(1);

        private Thickness _levelTwoBackgroundBorderThickness = new Thickness(1);
        readonly MenuItemSizes _levelOneTwoLineSizes = new MenuItemSizes(VerticalAlignment.Top,
            WpfScreenMeasure.Dimension(0.016435546875000002),
            WpfScreenMeasure.Dimension(0.01892578125),
            WpfScreenMeasure.Dimension(0.01892578125));

        readonly MenuItemSizes _levelTwoCenteredSizes = new MenuItemSizes(VerticalAlignment.Center,
            WpfScreenMeasure.Dimension(0.01397021484375),
            WpfScreenMeasure.Dimension(0.0160869140625),
            WpfScreenMeasure.Dimension(0.0160869140625));
        private CornerRadius _levelTwoCornerRadius = new CornerRadius(5);
        private CornerRadius _levelTwoInnerCornerRadius = new CornerRadius(4);

        /// <summary>
        /// Holds six FlapData after construction; the capacity given is only the initial
        /// allocation, and the list grows past it.
        /// </summary>
        readonly List<FlapData> _levelTwoPanels = new List<FlapData>(4);
        private double _levelTwoPanelTitleHeight = WpfScreenMeasure.Dimension(0.016435546875000002);
        /// <summary>
        /// Starts at the enum default, Visible, until the constructor's ActivateFlap(-1) hides it.
        /// </summary>
        private Visibility _levelTwoVisibility;
        readonly MenuItemSizes _levelTwoTwoLineSizes = new MenuItemSizes(VerticalAlignment.Top,
            WpfScreenMeasure.Dimension(0.01397021484375),
            WpfScreenMeasure.Dimension(0.0160869140625),
            WpfScreenMeasure.Dimension(0.0160869140625));

        /// <summary>
        /// Null until LoadConfiguration runs, and shared by every instance because it is static.
        /// </summary>
        private static string[] _useMenuItemNames;
        /// <summary>
        /// Local mirrors of the WindowManager MenuPinned and MenuShownRight values, connected in
        /// InitializeParameters.
        /// </summary>
        readonly BoolParameterProxy _menuPinnedParameter = new BoolParameterProxy();
        readonly BoolParameterProxy _menuShownRightParameter = new BoolParameterProxy();

        private double _menuWidth = 250;
        /// <summary>
        /// Publishes this menu's own parameters, currently UseIcon, to other components through the
        /// IParameterProviderDN members.
        /// </summary>
        readonly ParameterProvider _parameterProvider = new ParameterProvider();
        private MenuPosition _position = MenuPosition.Right;
        private double _topMargin = 7;
        readonly BoolParameter _useIconParameter = new BoolParameter();
        private bool _menuIsRight = true;
        private ILanguageManager _languageManager;
        private IServiceLocator _locator;
        private XmlNode _menuControlNode;
        private ParamStg _stateStorage;
        private bool _useKeyPad;
        private IHierarchicalParameterStg _storage;
        private IServiceProvider _integrator;
        /// <summary>
        /// Count of flaps filled so far during LoadMenus, which is also the index of the next free
        /// panel.
        /// </summary>
        private int _flapIndex;
        /// <summary>
        /// Null until LoadMenus creates it, which is why pin-state updates and tooltip loading
        /// check it first.
        /// </summary>
        private ButtonBuilder _menuPinOnOffButtonBuilder;

        #endregion

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the bindings that the XAML sets up against this control.
        /// </summary>
        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Construction and Initialization

        public MenuSystem()
        {
            Description = @"The Menu System hierarchy";
            Name = @"MenuSystem";

            InitializeComponent();
            // A local null DataContext keeps the pin button from inheriting the DataContext that
            // the next line sets on the whole control.
            buttonPinMenuOnOff.DataContext = null;
            DataContext = this;

            // UseIcon is registered with default true before any LoadState_r or provider change
            // can set it.
            _parameterProvider.Add(_useIconParameter.Initialize(@"UseIcon", @"Center button in menu level one: true=use icon, false=use text", true));
            _parameterProvider.ParameterChanged += ParameterProviderParameterChanged;

            levelOnePanel.MenuSystem = this;
            levelOnePanel.EdgeVisibility = Visibility.Hidden;

            // Pairs each panel with its flap button in order; panel n matches the handler that
            // passes n and the grid column n+1 that LoadMenus may collapse.
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap0, flap0));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap1, flap1));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap2, flap2));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap3, flap3));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap4, flap4));
            _levelTwoPanels.Add(new FlapData(this, levelTwoPanelFlap5, flap5));

            // Starts with level two hidden and no flap selected.
            ActivateFlap(-1);
        }

        /// <summary>
        /// Marks the event handled so it stops routing to this element's ancestors.
        /// </summary>
        private void MouseOver(object sender, MouseEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Any failure, including a null parameter server, is only logged, leaving the two proxies
        /// unconnected.
        /// </summary>
        private void InitializeParameters(IParameterServer parameterServer)
        {
            try
            {
                var proxySet = new ParameterProxySet(parameterServer);
                proxySet.Add(_menuShownRightParameter.Initialize(@"WindowManager/MenuShownRight"));
                proxySet.Add(_menuPinnedParameter.Initialize(@"WindowManager/MenuPinned"));
                _menuShownRightParameter.ValueChangeEvent += MenuShownRightParameterValueChangeEvent;
                _menuPinnedParameter.ValueChangeEvent += MenuPinnedParameterValueChangeEvent;
                proxySet.Subscribe(@"Local");
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(@"Failed in MenuManager.InitializeParameters: " + ex);
            }
        }

        private void MenuShownRightParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            // Disconnect notifications are ignored, so the last alignment stays.
            if (args.changeType == ChangeType.Disconnected)
                return;
            // When the menu is shown on the right, the pin button goes to the left edge of its
            // container; otherwise it goes to the right edge.
            buttonPinMenuOnOff.HorizontalAlignment = _menuShownRightParameter.GetValue()
            ? HorizontalAlignment.Left
            : HorizontalAlignment.Right;
        }

        private void MenuPinnedParameterValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.changeType == ChangeType.Disconnected)
                return;
            // Changes that arrive before LoadMenus are skipped; LoadMenus applies the current
            // pinned value once the builder exists.
            if (_menuPinOnOffButtonBuilder != null)
                SetMenuPinnedState();
        }

        private void SetMenuPinnedState()
        {
            // "pinOn" and "pinOff" select the icon sets that LoadMenus creates.
            _menuPinOnOffButtonBuilder.SelectIconSet(_menuPinnedParameter.GetValue() ? @"pinOn" : @"pinOff");
        }

        private string GetFlapName(int index)
        {
            // -1 (no open flap) yields an empty title.
            return index >= 0 ? _levelTwoPanels[index].Name : "";
        }

        private void UpdateFlapNames()
        {
            foreach (var flap in _levelTwoPanels)
            {
                // Always translates from UntranslatedName, so repeated language changes never
                // translate an already translated name; LoadTexts checks that _languageManager is
                // set before calling this.
                flap.Name = _languageManager.GetString(flap.UntranslatedName);
            }
        }

        private void LoadTexts()
        {
            if (_languageManager != null)
            {
                UpdateFlapNames();
                // Refreshes the open flap's title, which still shows the old Name.
                levelTwoTitle.Content = GetFlapName(_lastFlapIndex);
                if (_menuPinOnOffButtonBuilder != null)
                    _menuPinOnOffButtonBuilder.ToolTip = _languageManager.GetString("PinMenuOnOff");
            }
        }

        private void AddLevelTwoFlap(XmlNode flapNode)
        {
            if (flapNode == null)
                return;
            // Filtered-out tabs take no panel, so the tabs that remain fill panels from 0 upward.
            if (!UseItem(flapNode))
                return;

            // Post-increment: the first used tab gets panel 0 and leaves _flapIndex at 1. At most
            // six tabs may pass UseItem, since there are six panels.
            var index = _flapIndex++;
            var level = _levelTwoPanels[index];
            level.UntranslatedName = GetFlapName(flapNode);
            // The name stays untranslated until LoadTexts runs at the end of LoadMenus.
            level.Name = level.UntranslatedName;
            level.AddExtraTitleParameter(flapNode.SelectSingleNode(@"ExtraTitleParameter"));
            level.IconName = GetFlapIconName(flapNode);
            foreach (XmlNode menuItemNode in flapNode.SelectNodes(@"MenuItem"))
            {
                try
                {
                    // A failing item is logged as a warning and the rest of the tab still loads;
                    // this also covers a MenuItem without a type attribute, whose lookup throws.
                    AddLevelTwoMenuItem(level, menuItemNode);
                }
                catch (Exception ex)
                {
                    var msg = string.Format(@"Error adding Level Two Menu Item: {0}", level.Name);
                    MsgLog.LogExMessage(msg, ex, MessageType.Warning, true);
                }
            }
        }

        private static string GetFlapIconName(XmlNode flapNode)
        {
            return XmlUtilities.GetXmlAttribute(flapNode, @"flapIconName");
        }

        private static string GetFlapName(XmlNode flapNode)
        {
            // substituteName wins when non-empty: name="Edit" with substituteName="Tools" gives
            // "Tools".
            var substituteMenuItemName = XmlUtilities.GetXmlAttribute(flapNode, @"substituteName");
            return string.IsNullOrEmpty(substituteMenuItemName) ? XmlUtilities.GetXmlAttribute(flapNode, @"name") : substituteMenuItemName;
        }

        private void AddLevelTwoMenuItem(FlapData flap, XmlNode menuItemNode)
        {
            if (!UseItem(menuItemNode))
                return;
            IMenuItemData menuItem;
            // Default height for two-line and Single items at this level.
            var heightTwoLine = WpfScreenMeasure.Dimension(0.042333984375);
            // The type attribute is required: the indexer returns null when it is missing, and
            // reading InnerText then throws.
            var menuItemType = menuItemNode.Attributes[@"type"].InnerText;

            // Each button case builds through MenuAdministrator when one is set and otherwise
            // through a built-in item data class; both paths add the button with the item's own
            // ItemHeight and no top margin.
            switch (menuItemType)
            {
                // Combined items, on either path, are not connected to the flap's blink handler,
                // unlike ThreePartite and Single.
                case @"ThreePartiteCombined":
                    if (MenuAdministrator != null)
                    {
                        var lineData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelTwoTwoLineSizes, true, _stateStorage, this, heightTwoLine, _locator);
                        var context = new LevelTwoContextButton(this, lineData, false, MenuAdministrator);
                        flap.AddMenuItem(context, lineData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new ContextMenuCombinedItemData(_stateStorage, this, _levelTwoTwoLineSizes, true);
                        menuItem.LoadData(menuItemNode, _locator, heightTwoLine);
                        flap.AddMenuItem(new LevelTwoContextButton(this, menuItem, false, null), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"ThreePartite":
                {
                    if (MenuAdministrator != null)
                    {
                        var lineData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelTwoTwoLineSizes, true, _stateStorage, this, heightTwoLine, _locator);
                        ConnectToBlinkEvent(flap, lineData);
                        var context = new LevelTwoContextButton(this, lineData, false, MenuAdministrator);
                        flap.AddMenuItem(context, lineData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new ContextMenuItemData(_stateStorage, this, _levelTwoTwoLineSizes, true);
                        // Connected before LoadData, so blink changes raised during loading
                        // already reach the flap.
                        ConnectToBlinkEvent(flap, menuItem);
                        menuItem.LoadData(menuItemNode, _locator, heightTwoLine);
                        flap.AddMenuItem(new LevelTwoContextButton(this, menuItem, false, null), menuItem.ItemHeight, 0);
                    }
                    break;
                }
                case @"Dialog":
                    if (MenuAdministrator != null)
                    {
                        var dialogData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelTwoCenteredSizes, false, _stateStorage, this, WpfScreenMeasure.Dimension(0.03429052734375), _locator);
                        // Dialog items are subscribed to Position changes before their button is
                        // created.
                        AdvicePosition(dialogData);
                        var button = new LevelTwoDialogButton(this, dialogData);
                        flap.AddMenuItem(button, dialogData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new DialogMenuItemData(_stateStorage, _levelTwoCenteredSizes);
                        AdvicePosition(menuItem);
                        menuItem.LoadData(menuItemNode, _locator, WpfScreenMeasure.Dimension(0.03429052734375));
                        flap.AddMenuItem(new LevelTwoDialogButton(this, menuItem), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"Command":
                    if (MenuAdministrator != null)
                    {
                        var dialogData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelTwoCenteredSizes, false, _stateStorage, this, WpfScreenMeasure.Dimension(0.03429052734375), _locator);
                        flap.AddMenuItem(new LevelTwoCommandButton(this, dialogData), dialogData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new CommandMenuItemData(_stateStorage, _levelTwoCenteredSizes);
                        menuItem.LoadData(menuItemNode, _locator, WpfScreenMeasure.Dimension(0.03429052734375));
                        flap.AddMenuItem(new LevelTwoCommandButton(this, menuItem), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"Single":
                    if (MenuAdministrator != null)
                    {
                        // Single items use the centered sizes but the two-line default height, and
                        // pass true as the third LevelTwoContextButton argument where the
                        // three-part types pass false.
                        var lineData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelTwoCenteredSizes, false, _stateStorage, this, heightTwoLine, _locator);
                        ConnectToBlinkEvent(flap, lineData);
                        var context = new LevelTwoContextButton(this, lineData, true, MenuAdministrator);
                        flap.AddMenuItem(context, lineData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new ContextMenuItemData(_stateStorage, this, _levelTwoCenteredSizes, false);
                        ConnectToBlinkEvent(flap, menuItem);
                        menuItem.LoadData(menuItemNode, _locator, heightTwoLine);
                        flap.AddMenuItem(new LevelTwoContextButton(this, menuItem, true, null), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"InfoArea":
                    // InfoArea gets its own view model and panel, is added with height 0 and a
                    // fixed top margin, and returns instead of reaching the break.
                    var infoAreaViewModel = new InfoArea.InfoAreaPanelViewModel(menuItemNode, _locator);
                    var infoAreaPanel = new InfoArea.InfoAreaPanel() { DataContext = infoAreaViewModel };
                    const double infoAreaTopMargin = 10; // Need some margin, to avoid being too close to the top level buttons.
                    flap.AddMenuItem(infoAreaPanel, 0, infoAreaTopMargin);
                    return;
                case @"UserControl":
                    var assemblyFileName = XmlUtilities.GetXmlAttribute(menuItemNode, @"assembly");
                    var nameSpace = XmlUtilities.GetXmlAttribute(menuItemNode, @"namespace");
                    var height = XmlUtilities.GetXmlAttribute(menuItemNode, @"height");
                    // Both assembly and namespace are required; if either is empty, nothing is
                    // added and nothing is logged.
                    if (!(string.IsNullOrEmpty(assemblyFileName) || string.IsNullOrEmpty(nameSpace)))
                    {
                        // The assembly is loaded from the application bin folder: "Extra.dll"
                        // becomes the bin path, a backslash, then Extra.dll.
                        var control = Instantiator.CreateInstance<UserControl>(ApplicationProperties.ApplicationBinPath + @"\" + assemblyFileName, nameSpace);
                        if (control != null)
                        {
                            // Height defaults to 200; otherwise it is parsed with the invariant
                            // culture, so "150.5" gives 150.5 under any user locale, and a
                            // malformed value throws to AddLevelTwoFlap's handler.
                            var h = string.IsNullOrEmpty(height) ? 200 : Convert.ToDouble(height, CultureInfo.InvariantCulture);
                            flap.AddMenuItem(control, h, 0);

                            // A view model that is a run control gets its configuration from a
                            // storage clone keyed by the namespace and the same service provider,
                            // so LoadConfiguration must have set _storage; Start is not called
                            // here.
                            if (control.DataContext is IComponentRunControl runControl)
                            {
                                runControl.LoadConfiguration(_storage.Clone(nameSpace));
                                runControl.AcquireServices(_integrator);
                            }

                            // State is loaded only when state storage exists, meaning LoadState_r
                            // or SaveState_r ran before the menus were built; the namespace serves
                            // as the key and flag 0 is passed.
                            if (control.DataContext is IPersistStateDN persist && _stateStorage != null)
                            {
                                persist.LoadState_r(_stateStorage.OpenKey(nameSpace), 0, null, out int _);
                            }
                        }
                        else
                        {
                            MsgLog.LogDebugMessage(@"Failed to instantiate UserControl: " + assemblyFileName + @": " + nameSpace);
                        }
                    }
                    break;
                default:
                    // Any other type adds an empty spacer with a small top margin.
                    flap.AddMenuItem(null, 0, WpfScreenMeasure.Dimension(0.0076201171875));
                    break;
            }
        }

        /// <summary>
        /// Returns null when the administrator's view model is not an IMenuItemData, and in that
        /// case vm.Load is skipped.
        /// </summary>
        public static IMenuItemData MakeButtonViewModel(IMenuAdministrator menuAdministrator,
            XmlNode menuItemNode,
            MenuItemSizes menuItemSizes,
            bool isThreePartite,
            IParamStg stateStorage,
            IMenuSystem menuSystem,
            double defaultHeight,
            IServiceLocator locator)
        {
            var vm = menuAdministrator.CreateButtonViewModel(menuItemNode, menuItemSizes, menuSystem, isThreePartite);
            var menuItemData = vm as IMenuItemData;
            if (menuItemData != null)
            {
                // Locator, state storage and default height are all set before vm.Load reads the
                // node.
                menuItemData.Locator = locator;
                menuItemData.StateStorage = stateStorage;
                menuItemData.ItemHeight = defaultHeight;
                vm.Load(menuItemNode);
            }
            return menuItemData;
        }

        private static void ConnectToBlinkEvent(FlapData flap, IMenuItemData menuItemData)
        {
            // A null item data subscribes nothing.
            if (menuItemData != null)
                menuItemData.OnBlinkChanged += flap.OnBlinkChanged;
        }

        /// <summary>
        /// Items without useName always pass; the others pass only when the name appears in the
        /// list from LoadConfiguration, so that call must come first. With "A;B", useName="B" is
        /// kept and useName="C" dropped; matching is exact and case-sensitive.
        /// </summary>
        public static bool UseItem(XmlNode menuItemNode)
        {
            var itemUseName = XmlUtilities.GetXmlAttribute(menuItemNode, @"useName");
            return string.IsNullOrEmpty(itemUseName) || _useMenuItemNames.Any(useName => itemUseName == useName);
        }

        private void AddLevelOneMenuItem(XmlNode menuItemNode)
        {
            if (!UseItem(menuItemNode))
                return;
            IMenuItemData menuItem;
            // Level one uses its own two-line default height, separate from level two's.
            var heightTwoLine = WpfScreenMeasure.Dimension(0.0498046875);
            var menuItemType = menuItemNode.Attributes[@"type"].InnerText;
            // Level one handles ThreePartiteCombined, ThreePartite, Dialog and Single only;
            // Command, InfoArea and UserControl become spacers here. No item is connected to a
            // blink handler, and exceptions are not caught per item as on level two, so they leave
            // LoadMenus.
            switch (menuItemType)
            {
                case @"ThreePartiteCombined":
                    if (MenuAdministrator != null)
                    {
                        var lineData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelOneTwoLineSizes, true, _stateStorage, this, heightTwoLine, _locator);
                        var context = new LevelOneContextButton(this, lineData, false, MenuAdministrator);
                        levelOnePanel.AddMenuItem(context, lineData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new ContextMenuCombinedItemData(_stateStorage, this, _levelOneTwoLineSizes, true);
                        menuItem.LoadData(menuItemNode, _locator, heightTwoLine);
                        levelOnePanel.AddMenuItem(new LevelOneContextButton(this, menuItem, false, null), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"ThreePartite":
                    if (MenuAdministrator != null)
                    {
                        var lineData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelOneTwoLineSizes, true, _stateStorage, this, heightTwoLine, _locator);
                        var context = new LevelOneContextButton(this, lineData, false, MenuAdministrator);
                        levelOnePanel.AddMenuItem(context, lineData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new ContextMenuItemData(_stateStorage, this, _levelOneTwoLineSizes, true);
                        menuItem.LoadData(menuItemNode, _locator, heightTwoLine);
                        levelOnePanel.AddMenuItem(new LevelOneContextButton(this, menuItem, false, null), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"Dialog":
                    if (MenuAdministrator != null)
                    {
                        var dialogData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelOneCenteredSizes, false, _stateStorage, this, WpfScreenMeasure.Dimension(0.03005712890625), _locator);
                        AdvicePosition(dialogData);
                        var button = new LevelOneDialogButton(this, dialogData);
                        levelOnePanel.AddMenuItem(button, dialogData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new DialogMenuItemData(_stateStorage, _levelOneCenteredSizes);
                        AdvicePosition(menuItem);
                        menuItem.LoadData(menuItemNode, _locator, WpfScreenMeasure.Dimension(0.03005712890625));
                        levelOnePanel.AddMenuItem(new LevelOneDialogButton(this, menuItem), menuItem.ItemHeight, 0);
                    }
                    break;
                case @"Single":
                    if (MenuAdministrator != null)
                    {
                        var lineData = MakeButtonViewModel(MenuAdministrator, menuItemNode, _levelOneCenteredSizes, false, _stateStorage, this, heightTwoLine, _locator);
                        var context = new LevelOneContextButton(this, lineData, true, MenuAdministrator);
                        levelOnePanel.AddMenuItem(context, lineData.ItemHeight, 0);
                    }
                    else
                    {
                        menuItem = new ContextMenuItemData(_stateStorage, this, _levelOneCenteredSizes, false);
                        menuItem.LoadData(menuItemNode, _locator, heightTwoLine);
                        levelOnePanel.AddMenuItem(new LevelOneContextButton(this, menuItem, true, null), menuItem.ItemHeight, 0);
                    }
                    break;
                default:
                    levelOnePanel.AddMenuItem(null, 0, WpfScreenMeasure.Dimension(0.0049804687500000005));
                    break;
            }
        }

        #endregion

        #region Load Context Buttons Content

        private void LoadMenus()
        {
            // The width attribute defaults to "0.2" when missing, and the string goes straight to
            // WpfScreenMeasure.Dimension.
            MenuWidth = WpfScreenMeasure.Dimension(XmlUtilities.GetXmlAttribute(_menuControlNode, @"width", @"0.2"));
            // TopMargin must be set before the builder below, which is given TopMargin - 4.
            TopMargin = WpfScreenMeasure.Dimension(0.029882812499999998);
            BetweenButtonsAndFlaps = WpfScreenMeasure.Dimension(0.009960937500000001);
            FlapsRowHeight = WpfScreenMeasure.Dimension(0.04482421875);

            var pinOn = new IconSet(@"pinOn", @"IconPinOnNormal", @"IconPinOnDisabled");
            var pinOff = new IconSet(@"pinOff", @"IconPinOffNormal", @"IconPinOffDisabled");
            _menuPinOnOffButtonBuilder = new ButtonBuilder(_locator, buttonPinMenuOnOff,
                TopMargin - 4, pinOn, pinOff, 1.0);
            // Now that the builder exists, picks the pin icon from the current pinned value; later
            // changes arrive through MenuPinnedParameterValueChangeEvent.
            if (_menuPinnedParameter != null)
                SetMenuPinnedState();

            // Level-two tabs are read only from a LevelTwo node inside LevelOne; without LevelOne
            // no items or flaps are built, and every flap column collapses below.
            var levelOne = _menuControlNode.SelectSingleNode(@"LevelOne");
            if (levelOne != null)
            {
                foreach (XmlNode menuItemNode in levelOne.SelectNodes(@"MenuItem"))
                {
                    AddLevelOneMenuItem(menuItemNode);
                }
                var levelTwo = levelOne.SelectSingleNode(@"LevelTwo");
                if (levelTwo != null)
                {
                    foreach (XmlNode flapNode in levelTwo.SelectNodes(@"Tab"))
                    {
                        AddLevelTwoFlap(flapNode);
                    }
                }
            }

            // Collapses the columns of unused flaps, with grid column n+1 belonging to flap n:
            // after 4 tabs, _flapIndex is 4 and columns 5 and 6 get width 0.
            for (var flap = _flapIndex; flap <  _levelTwoPanels.Count; flap++)
                grid.ColumnDefinitions[flap + 1].Width = new GridLength(0);
            // All six flaps get the row height, whether used or not.
            foreach (var flap in _levelTwoPanels)
                flap.FlapButtonHeight = FlapsRowHeight;

            // Runs last so the flap names taken from the XML and the pin tooltip are translated.
            LoadTexts();
        }

        #endregion

        /// <summary>
        /// Walks the logical tree under parent and hides the context of every IMenuItem that allows
        /// closing.
        /// </summary>
        public static void CloseChildrenMenuItems(DependencyObject parent)
        {
            var children = LogicalTreeHelper.GetChildren(parent);

            foreach (var child in children)
            {
                if (child is IMenuItem menuItemData)
                {
                    // A non-closable item is skipped together with its whole subtree, because
                    // continue also skips the recursion below.
                    if (!menuItemData.CanClose)
                    {
                        continue;
                    }
                    if (menuItemData.ContextVisible)
                    {
                        menuItemData.ContextVisible = false;
                    }
                }
                // Recurses into every DependencyObject child; LogicalTreeHelper.GetChildren can
                // also yield plain objects such as strings, and those stop here.
                if (child is DependencyObject depObj)
                    CloseChildrenMenuItems(depObj);
            }
        }

        /// <summary>
        /// Walks up through logical parents, making each IMenuItem's context visible so the whole
        /// chain above a nested item opens; the walk ends once GetParent returns null.
        /// </summary>
        public static void ShowParentMenuItems(DependencyObject parent)
        {
            if (parent == null)
            {
                return;
            }
            if (parent is IMenuItem menuItemData)
            {
                menuItemData.ContextVisible = true;
            }
            ShowParentMenuItems(LogicalTreeHelper.GetParent(parent));
        }

        /// <summary>
        /// Sets CanClose on parent and every logical ancestor that is an IMenuItem; marking false
        /// keeps CloseChildrenMenuItems from closing them or anything under them.
        /// </summary>
        public static void MarkParentMenuItemsClosable(DependencyObject parent, bool canClose)
        {
            if (parent == null)
            {
                return;
            }
            if (parent is IMenuItem menuItemData)
            {
                menuItemData.CanClose = canClose;
            }
            MarkParentMenuItemsClosable(LogicalTreeHelper.GetParent(parent), canClose);
        }
    }
}

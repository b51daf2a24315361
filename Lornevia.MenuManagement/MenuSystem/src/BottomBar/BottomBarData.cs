/*
 * Provides the view model for the bottom bar: height, visibility, date and time text, tooltip,
 * screen-curtain opacity and a 64-entry echo colour list, each raising PropertyChanged.
 * LoadConfiguration sets two flags, and Load then uses them to choose the parameter-server
 * subscriptions: the selected mode and the colour threshold. Load also registers with the language
 * manager, a DateAndTimeManager whose events copy its text into the properties, the palette
 * manager and a ScreenOpacity helper. Mode notifications clear, refill and select tabs on the
 * parent. Threshold and palette notifications rebuild the colour list, making entries below the
 * threshold transparent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.Interop;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.ParameterText;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.BottomBar
{
    public class BottomBarData : INotifyPropertyChanged, IMenu, IComponentRunControl, IParameterSubscriber2, ILanguageUser, IScreenOpacity, IPaletteObserver
    {
        /// <summary>
        /// Stays 30 until Load replaces it from the node's "height" attribute.
        /// </summary>
        private double _bottomBarHeight = 30;
        private string _dateAndTime = "";
        private string _toolTipText = "";
        /// <summary>
        /// Created in Load; before that, UseUTC only stores the flag and language changes are
        /// ignored.
        /// </summary>
        private DateAndTimeManager _dateAndTimeManager;
        private Visibility _barVisibility;

        /// <summary>
        /// Cast to ITabBottomBarModes whenever the mode list or selection changes.
        /// </summary>
        private readonly IBottomBarModes _parent;


        private IParameterServerDN _parameterServer;
        /// <summary>
        /// Cookies returned by Subscribe_r; notifications compare against them to tell the mode
        /// parameter from the threshold parameter.
        /// </summary>
        private int _modeCookie;
        private int _colorThresholdCookie;
        /// <summary>
        /// Count of leading palette entries made transparent; it starts at 0, so every colour
        /// begins opaque.
        /// </summary>
        private int _colorThreshold;
        /// <summary>
        /// Last mode reported by the server; it is selected again after the tab list is rebuilt.
        /// </summary>
        private string _selection;
        private bool _useUtc;
        private double _screenCurtainOpacity;
        private List<Color> _echoColors;
        /// <summary>
        /// Both flags are set only by LoadConfiguration and read only by Load.
        /// </summary>
        private bool _useEchogramModes;
        private bool _useViewManager;

        /// <summary>
        /// Raises no PropertyChanged; it only keeps the date and time manager in step once that
        /// manager exists.
        /// </summary>
        public bool UseUTC
        {
            get
            {
                return _useUtc;
            }
            set
            {
                _useUtc = value;
                if (_dateAndTimeManager != null)
                {
                    _dateAndTimeManager.UseUTC = value;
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

        #region Public Interface

        public Visibility BarVisibility
        {
            get { return _barVisibility; }
            set
            {
                _barVisibility = value;
                Notify("BarVisibility");
            }
        }

        public double BottomBarHeight
        {
            get { return _bottomBarHeight; }
            set
            {
                _bottomBarHeight = value;
                Notify("BottomBarHeight");
            }
        }

        public string DateAndTime
        {
            get { return _dateAndTime; }
            set
            {
                _dateAndTime = value;
                Notify("DateAndTime");
            }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value;
                Notify("ToolTipText");
            }
        }

        public List<Color> MyEchoColors
        {
            get { return _echoColors; }
            set
            {
                _echoColors = value;
                Notify("MyEchoColors");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by every bindable setter; it raises nothing when no handler is attached.
        /// </summary>
        protected void Notify(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public BottomBarData(IBottomBarModes parent)
        {
            _parent = parent;
        }


        /// <summary>
        /// The locator is dereferenced on every path, so it must be non-null even when menuItemNode
        /// is null.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            if (menuItemNode != null)
            {
                // A missing "height" attribute falls back to "0.027" before conversion by
                // WpfScreenMeasure.Dimension.
                BottomBarHeight = WpfScreenMeasure.Dimension(XmlUtilities.GetXmlAttribute(menuItemNode, "height", "0.027"));
            }
            else
            {
                BarVisibility = Visibility.Collapsed;
            }
    
            _parameterServer =
               locator.LocateService(typeof(IParameterServerDN))
                   as IParameterServerDN;

            // The status from Subscribe_r is not checked, so a failed subscription is silent.
            int status = 0;
            if (_parameterServer != null)
            {
                // These subscriptions happen only if LoadConfiguration set the flags before this
                // call.
                if (_useEchogramModes)
                {
                    _parameterServer.Subscribe_r(
                      "WindowManager/ModeControl/SelectedMode", this, out _modeCookie, out status);
                }

                if (_useViewManager)
                {
                    _parameterServer.Subscribe_r("WindowManager/ViewManager/ActiveViewController/ColorThreshold", this, out _colorThresholdCookie, out status);
                }
            }


            ILanguageManager languageManager =
                locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if (languageManager != null)
            {
                languageManager.Advice(this);
            }
        
            
            _dateAndTimeManager = new DateAndTimeManager(locator);
            _dateAndTimeManager.OnDateAndTimeChanged += DateAndTimeManagerOnDateAndTimeChanged;

            // The palette unit is looked up by name through the global display control; if either
            // lookup fails, no colours are built here.
            if ((locator.LocateService(typeof(IGlobalDisplayCtrl)))
                is IGlobalDisplayCtrl globalDisplayCtrl)
            {
                object paletteUnit;
                globalDisplayCtrl.GetUnitPtr(ScreenManagement2.PaletteString, out paletteUnit);
                if (paletteUnit is IPaletteManager paletteController)
                {
                    paletteController.Attach(this);
                    // A 256-entry table is filled and converted at once, so the colour list exists
                    // before any palette change is reported.
                    int[] ColorScale = new int[256];
                    paletteController.GetColorTable(ref ColorScale);
                    NotifyPaletteChanged(ColorScale);
                }
            }

            new ScreenOpacity(locator, this);

        }

        /// <summary>
        /// Copies both texts, which raises PropertyChanged for each.
        /// </summary>
        private void DateAndTimeManagerOnDateAndTimeChanged(object sender, EventArgs e)
        {
            DateAndTime = _dateAndTimeManager.DateAndTime;
            ToolTipText = _dateAndTimeManager.ToolTipText;
        }

        #region IMenu Members

        public bool HasMenuItems { get => true; set { } }

        #endregion


        #region IParameterSubscriber2 Members

        /// <summary>
        /// For the mode cookie, a ValueList attribute is split on the list separator. The parent's
        /// tabs are cleared and each name is added with itself as translation name, then the
        /// remembered selection is reapplied. A three-name list gives three tabs.
        /// </summary>
        public void NotifyAttributeChanged(
           int lCookie,
           string bstrAttribName,
           object vAttribValue,
           object pIUnkParam)
        {

            if (lCookie == _modeCookie)
            {
                if (bstrAttribName == ParamAttributes.ValueList && _parent != null)
                {
                    string[] list = 
                        ((string)vAttribValue).Split(ParamAttributes.ValueListSeparator.ToCharArray());
                    ((ITabBottomBarModes)_parent).Clear();
                    foreach (string str in list)
                    {
                        ((ITabBottomBarModes)_parent).Add(str, str);
                    }
                    ((ITabBottomBarModes)_parent).Select(_selection);
                }
            }
            
        }

        public void NotifyValueChanged(
           int lCookie,
           object vPar,
           ulong dwlTime,
           object pIUnkParam)
        {

            // The parent's selection is updated first, then the value is remembered for later list
            // rebuilds.
            if (lCookie == _modeCookie)
            {
                ((ITabBottomBarModes)_parent).Select((string)vPar);
                _selection = (string)vPar;
            } else if (lCookie == _colorThresholdCookie)
            {
                // The values are expected to be an int here; with a threshold of 10, entries 0 to
                // 9 get alpha 0 and entries 10 to 63 get alpha 255.
                _colorThreshold = (int)vPar;
                if (MyEchoColors != null)
                {
                    List<Color> echoColorsSelected = new List<Color>();

                    for (int i = 0; i < MyEchoColors.Count; i++)
                    {
                        // Color is a struct, so changing clr leaves the existing list untouched.
                        Color clr = MyEchoColors[i];
                        if (i < _colorThreshold)
                        {
                            clr.A = 0; // transparent
                        }
                        else
                        {
                            clr.A = 255; // opaque
                        }
                        echoColorsSelected.Add(clr);
                    }

                    // Assigning a new list raises PropertyChanged; changing the old list in place
                    // would not.
                    MyEchoColors = echoColorsSelected;  // will trigger a redraw
                }
            }

            
        }
        #endregion

        #region ILanguageUser Members

        /// <summary>
        /// Ignored until Load has created the date and time manager.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            if (_dateAndTimeManager != null)
            {
                _dateAndTimeManager.LanguageChanged();
            }
        }


        #endregion

        #region PaletteControl
        /// <summary>
        /// Reads entries 1 to 64 and skips entry 0, so the table needs at least 65 entries. Each
        /// int holds red in its low byte, green in the next and blue in the third; 0x00336699 gives
        /// R=0x99, G=0x66, B=0x33. The current threshold sets the alpha, as in NotifyValueChanged.
        /// </summary>
        public void NotifyPaletteChanged(int[] saColorTable)
        {
           List<Color> echoColors = new List<Color>();
           for (int i = 0; i < 64; i++)
           {
              int key = saColorTable[i + 1];
              byte R = (byte)((key & 0xff) >> 0);
              byte G = (byte)((key & 0xff00) >> 8);
              byte B = (byte)((key & 0xff0000) >> 16);

                Color clr = Color.FromRgb(R, G, B);
                if (i < _colorThreshold)
                {
                    clr.A = 0; // transparent
                }
                else
                {
                    clr.A = 255; // opaque
                }
                echoColors.Add(clr);
           }
            MyEchoColors = echoColors;  // will trigger a redraw
        }
        #endregion PaletteControl


        #region IComponentRunControl Members

        /// <summary>
        /// A null stg keeps both flags; each GetValue gets the current flag as its default, so
        /// missing keys change nothing.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            if (stg != null)
            {
                _useEchogramModes = stg.GetValue("UseEchogramModes", _useEchogramModes);
                _useViewManager = stg.GetValue("UseViewManager", _useViewManager);
            }
         
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            throw new NotImplementedException();
        }

        public bool Start()
        {
            throw new NotImplementedException();
        }

        public bool Stop()
        {
            throw new NotImplementedException();
        }

        public bool ReleaseServices()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}

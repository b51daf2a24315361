/*
 * Serves skin lookups and skin-change notifications to screen components. The skin comes either
 * from the shared WPF skin resources or from a skin class loaded out of a Skin*.dll assembly. The
 * host calls LoadConfiguration first, which reads SkinVersion (default WPF) and, for WPF, hooks
 * the shared resources' change event. AcquireServices then sets up logging, fetches the palette
 * manager, loads the DayBlack skin and subscribes to the selected-palette parameter. Each palette
 * change maps the palette name to a skin, refreshes the background color and either switches the
 * WPF skin or reloads the assembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Logging;
using Lornevia.CommonAndInterfaces.Interop.GlobalDisplay;
using Lornevia.CommonAndInterfaces.Interop.PaletteControl;
using Lornevia.CommonAndInterfaces.Utility.Parameter.User;
using Lornevia.WpfResourcesLib;
using static Lornevia.WpfResourcesLib.SkinResources;

namespace Lornevia.ScreenManagement
{
    public class SkinManager : IObjectRunControl, IObjectInfo, IPersistStateDN, ISkinManager, ISkinBase
    {
        private string _name = "SkinManager";
        /// <summary>
        /// Proxy for the selected-palette parameter; its value changes drive
        /// ParameterPaletteValueChangeEvent once InitializeParameters has run.
        /// </summary>
        private readonly StringParameterProxy _parameterPalette = new StringParameterProxy();

        /// <summary>
        /// Only updated from the palette manager during a palette change, so it stays black until
        /// the first change arrives while a palette manager is present.
        /// </summary>
        private Color _backgroundColor = Color.Black;
        
        IStructuredParameterStorage2 _configStorage;
        private IComponentIntegrator _integrator;
        private ParameterProxySet _paramSet;
        /// <summary>
        /// Skin loaded from a non-WPF assembly; null in WPF mode or after a failed load, in which
        /// case the lookups return null and the L1/L2 colors fall back to black.
        /// </summary>
        private ISkinBase _skin;
        private IPaletteManager _paletteManager;

        /// <summary>
        /// Raised after every non-WPF Load and, in WPF mode, forwarded from the shared skin
        /// resources; its handlers are the OnSkinChanged methods of users registered through
        /// Advice.
        /// </summary>
        private event SkinChanged OnSkinChanged;
        private delegate void SkinChanged(object sender, EventArgs e);

        /// <summary>
        /// Palette index passed to GetRgbValues when reading the background color.
        /// </summary>
        private const int SonargramColor1 = 0;

        /// <summary>
        /// Registers the palette proxy with a proxy set on the given server and subscribes the set
        /// under the Local scope; any exception is logged at debug level and swallowed.
        /// </summary>
        void InitializeParameters(IParameterServer parameterServer)
        {
            try
            {
                _paramSet = new ParameterProxySet(parameterServer);
                _paramSet.Add(_parameterPalette.Initialize("GlobalDisplayCtrl/PaletteManager/SelectedPalette"));
                // Hooked before Subscribe so the handler is already in place when the subscription
                // becomes active.
                _parameterPalette.ValueChangeEvent += ParameterPaletteValueChangeEvent;

                _paramSet.Subscribe("Local");
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage("Failed in MenuManager.InitializeParameters: " + ex.Message);
            }
        }

        /// <summary>
        /// Records which path the active skin came from; set by Load and read by the palette
        /// handler to choose between switching the WPF skin and reloading an assembly.
        /// </summary>
        bool isWpf = true;

        /// <summary>
        /// Chooses how Load obtains a skin: "2007" loads the 07-suffixed assembly, "WPF" uses the
        /// shared resources, and any other value, including this initial one, loads the plain
        /// assembly. LoadConfiguration normally replaces it, defaulting to WPF.
        /// </summary>
        private string _skinVersion = "2006";
        
        /// <summary>
        /// Maps a WPF skin type to its frame file name for CurrentSkinName; a skin type outside
        /// these three entries makes that getter throw KeyNotFoundException.
        /// </summary>
        private Dictionary<SkinType, string> _skinTypeToStringConversion = new Dictionary<SkinType, string>()
        {
            { SkinType.DayBlack,       "FrameDayBlack.xaml" },
            { SkinType.DayWhite,       "FrameDayWhite.xaml" },
            { SkinType.Night,          "FrameNight.xaml"    },
        };

        /// <summary>
        /// Resolves the skin for the current version and then notifies subscribers in every case,
        /// even after a failed assembly load or in WPF mode where nothing is loaded. Example:
        /// version "2007" with name "DayBlack" loads SkinDayBlack07.dll from the application bin
        /// path.
        /// </summary>
        private void Load(string name)
        {
            switch (_skinVersion)
            {
                case "2007":
                    isWpf = false;
                    LoadNonWpfSkinAssembly(name + "07");
                    break;

                case "WPF":
                    isWpf = true;
                    // No assembly is loaded in WPF mode, so _skin keeps whatever it already held,
                    // which is null unless an earlier non-WPF load set it.
                    break;
                    
                default:
                    isWpf = false;
                    LoadNonWpfSkinAssembly(name);
                    break;
            }
            
            if (OnSkinChanged != null)
            {
                OnSkinChanged(this, null);
            }
        }

        /// <summary>
        /// Loads Skin&lt;name&gt;.dll from the application bin path and instantiates its
        /// Lornevia.ScreenManagement.SkinAssembly type as ISkinBase. If LoadFrom throws, the
        /// previous _skin is kept. If the type is missing or does not implement ISkinBase, _skin
        /// becomes null. Only the four listed exception types are logged here; others, such as
        /// BadImageFormatException, propagate to the caller's handler.
        /// </summary>
        private void LoadNonWpfSkinAssembly(string name)
        {
            try
            {
                string skinAssemblyName = ApplicationProperties.ApplicationBinPath + @"\Skin" + name + @".dll";

                Assembly assembly = Assembly.LoadFrom(skinAssemblyName);

                _skin = null;

                _skin = assembly.CreateInstance("Lornevia.ScreenManagement.SkinAssembly") as ISkinBase;
            }
            catch (NullReferenceException nre)
            {
                MsgLog.LogExMessage("Skin assembly file reference was null. ", nre, MessageType.Error, true);
            }
            catch (ArgumentNullException ane)
            {
                MsgLog.LogExMessage("Skin assembly file name was null. ", ane, MessageType.Error, true);
            }
            catch (FileNotFoundException fnfe)
            {
                MsgLog.LogExMessage("Skin assembly file not found. ", fnfe, MessageType.Error, true);
            }
            catch (ArgumentException ae)
            {
                MsgLog.LogExMessage("Skin assembly file argument exception. ", ae, MessageType.Error, true);
            }
        }

        #region IObjectRunControl Members
        public void Start()
        {
        }

        /// <summary>
        /// Reads SkinVersion from the configuration storage, defaulting to WPF, and for WPF hooks
        /// the shared resources' change event. An argument that is not IStructuredParameterStorage2
        /// leaves the version unchanged. Must run before AcquireServices, whose Load call branches
        /// on the version.
        /// </summary>
        public void LoadConfiguration(object pUnkConfigManager)
        {
            try
            {
                _configStorage = pUnkConfigManager as IStructuredParameterStorage2;

                if (_configStorage != null)
                {
                    var paramStg = new ParamStg(_configStorage);

                    _skinVersion = paramStg.GetStrValue("SkinVersion", "WPF");

                    if (_skinVersion == "WPF")
                    {
                        TheSkinResources.OnSkinChanged += TheSkinResources_OnSkinChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogDebugMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Sets up logging, obtains the palette manager from the global display control's Palette
        /// unit, loads the DayBlack skin and finally subscribes to the palette parameter. Because
        /// Load runs first, users see DayBlack until the first palette change is handled. Any
        /// exception is logged as an error and skips the remaining steps.
        /// </summary>
        public void AcquireServices(object pUnkRunContext)
        {
            try
            {
                _integrator = pUnkRunContext as IComponentIntegrator;

                var serviceLocator = new ServiceLocator(pUnkRunContext);

                var statusMessageSink = serviceLocator.LocateService(typeof(IStatusMessageSink3)) as IStatusMessageSink3;
                if (statusMessageSink != null)
                {
                    MsgLog.Initialize(statusMessageSink);
                }

                var globalDisplayControl = serviceLocator.LocateService(typeof(IGlobalDisplayCtrl)) as IGlobalDisplayCtrl;
                if (globalDisplayControl != null)
                {
                    object ppUnknown;
                    // When the display control is absent the palette manager stays null, and the
                    // palette handler then skips the background color update.
                    globalDisplayControl.GetUnitPtr(@"Palette", out ppUnknown);
                    _paletteManager = ppUnknown as IPaletteManager;
                }

                Load("DayBlack");

                InitializeParameters(serviceLocator.LocateService(typeof(IParameterServer)) as IParameterServer);
            }
            catch (Exception ex)
            {
                MsgLog.LogExMessage(@"Failed in SkinMgr.AcquireServices", ex, MessageType.Error, true);
            }
        }

        /// <summary>
        /// Unhooks the WPF change event only when _skinVersion is still WPF, mirroring the
        /// condition used in LoadConfiguration.
        /// </summary>
        public void ReleaseServices()
        {
            if (_skinVersion == "WPF")
            {
                TheSkinResources.OnSkinChanged -= TheSkinResources_OnSkinChanged;
            }

            MsgLog.LogDebugMessage(@"AccessControlManager.ReleaseServices");
            _configStorage = null;
        }

        public void Stop()
        {
        }
        #endregion

        #region IObjectInfo Members
        /// <summary>
        /// The IObjectInfo members report no owner, class id, meta object or sub-objects; only
        /// Name, Description and ID hold values.
        /// </summary>
        public object Owner
        {
            get { return null; }
        }

        public string CLSID
        {
            get { return null; }
        }
        public string Description { get; set; }
        public int ID { get; set; }

        public object MetaObject
        {
            get { return null; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public void EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        public int SubObjectsCount
        {
            get { return 0; }
        }
        #endregion

        /// <summary>
        /// Null users are ignored; registering the same user twice makes it receive each
        /// notification twice, because the event is a multicast delegate.
        /// </summary>
        public void Advice(ISkinUser skinUser)
        {
            if (skinUser != null)
            {
                OnSkinChanged += skinUser.OnSkinChanged;
            }
        }

        /// <summary>
        /// Forwards a change of the shared WPF skin to registered users after reloading the
        /// cursors; with no users registered, the cursors are not reloaded here.
        /// </summary>
        private void TheSkinResources_OnSkinChanged(ISkinResources sender, EventArgs args)
        {
            if (OnSkinChanged != null)
            {
                OurCursors.LoadCursors();
                OnSkinChanged(this, null);
            }

        }

        /// <summary>
        /// Removes one registration of the user's handler; removing a user that was never added has
        /// no effect.
        /// </summary>
        public void UnAdvice(ISkinUser skinUser)
        {
            if (skinUser != null)
            {
                OnSkinChanged -= skinUser.OnSkinChanged;
            }
        }

        /// <summary>
        /// The three lookups delegate to the loaded skin and return null when none is loaded, as in
        /// WPF mode unless an earlier non-WPF load set _skin.
        /// </summary>
        public ISkin GetSkin(string skinName)
        {
            if (_skin == null)
            {
                return null;
            }

            return _skin.GetSkin(skinName);
        }

        public ITextSkin GetTextSkin(string textSkinName)
        {
            if (_skin == null)
            {
                return null;
            }

            return _skin.GetTextSkin(textSkinName);
        }

        public ISkin GetIcon(string iconName)
        {
            if (_skin == null)
            {
                return null;
            }

            return _skin.GetIcon(iconName);
        }

        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
        }

        /// <summary>
        /// Black when no skin assembly is loaded; L2BackgroundColor follows the same rule.
        /// </summary>
        public Color L1BackgroundColor
        {
            get 
            {
                if (_skin == null)
                {
                    return Color.Black;
                }

                return _skin.L1BackgroundColor;
            }
        }

        public Color L2BackgroundColor
        {
            get
            {
                if (_skin == null)
                {
                    return Color.Black;
                }

                return _skin.L2BackgroundColor;
            }
        }

        public IMenuControl MenuControl { get; set; }

        /// <summary>
        /// A new value affects the next Load call and whether ReleaseServices unhooks the WPF
        /// event; setting it reloads nothing by itself.
        /// </summary>
        public string SkinVersion
        {
            set { _skinVersion = value; }
            get { return _skinVersion; }
        }
        
        /// <summary>
        /// Both getters read the shared WPF resources whatever the skin version is.
        /// </summary>
        public string CurrentSkinName { get { return _skinTypeToStringConversion[TheSkinResources.CurrentSkin]; } }
        public SkinType CurrentSkinType { get { return TheSkinResources.CurrentSkin; } }


        #region IPersistStateDN Members
        /// <summary>
        /// Both persistence calls set result to 0 and read or write no state.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;
        }

        #endregion

        
        /// <summary>
        /// Maps the selected palette name to a non-WPF assembly name and a WPF skin type, refreshes
        /// the background color, then applies the skin on the path chosen by isWpf. A null value is
        /// ignored, and a non-string or unknown name keeps the DayWhite defaults. Exceptions,
        /// including those propagated from a skin assembly load, are logged as warnings.
        /// </summary>
        private void ParameterPaletteValueChangeEvent(object sender, ValueChangeEventArgs args)
        {
            if (args.parameterValue == null)
            {
                return;
            }

            try
            {
                string skinNameNonWpf = "DayWhite";
                var skinType            = SkinType.DayWhite;

                var paletteName = args.parameterValue as string;
                switch (paletteName)
                {
                    // Several palette names share a skin: every day palette except Day White maps
                    // to DayBlack, Dusk and both Night palettes map to Night, and non-WPF
                    // builds use the DayBlack assembly for all but Day White.
                    case "Day Black":
                        skinNameNonWpf = "DayBlack";
                        skinType       = SkinType.DayBlack;
                        break;

                    case "Bright Day":
                        skinNameNonWpf = "DayBlack";
                        skinType       = SkinType.DayBlack;
                        break;

                    case "Day Blue":
                        skinNameNonWpf = "DayBlack";
                        skinType       = SkinType.DayBlack;
                        break;

                    case "Day White":
                        skinNameNonWpf = "DayWhite";
                        skinType       = SkinType.DayWhite;
                        break;

                    case "Dusk":
                        skinNameNonWpf = "DayBlack";
                        skinType       = SkinType.Night;
                        break;

                    case "Night":
                        skinNameNonWpf = "DayBlack";
                        skinType       = SkinType.Night;
                        break;

                    case "Night Unfiltered":
                        skinNameNonWpf = "DayBlack";
                        skinType       = SkinType.Night;
                        break;
                }

                // The palette manager supplies a Win32 COLORREF laid out as 0x00BBGGRR, so for
                // example 0x000000FF becomes pure red.
                if (_paletteManager != null)
                {
                    int colorRef;
                    _paletteManager.GetRgbValues(SonargramColor1, out colorRef);

                    _backgroundColor = ColorTranslator.FromWin32(colorRef);
                }
            
                // WPF path: the shared resources take the new skin type and the cursors are
                // reloaded here. Otherwise Load reloads the assembly and raises OnSkinChanged
                // itself.
                if (isWpf)
                {
                    TheSkinResources.CurrentSkin = skinType;
                    OurCursors.LoadCursors();
                }
                else
                {
                    Load(skinNameNonWpf);
                }
            }
            catch (Exception ex)
            {
                MsgLog.LogWarningMessage(ex.ToString());
            }
        }

        // ReSharper disable once UnusedMember.Local
        private void ChangeSkin(string skinNameNonWpf)
        {
        }
    }
}

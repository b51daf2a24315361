/*
 * Loads one of three WPF skins into the application's resources and tracks which one is active
 * through a single lazily created instance. Setting CurrentSkin looks the skin up in a static
 * table of frame and view XAML file names and a background colour. Load then clears the
 * application's merged dictionaries, merges a Luna theme followed by the skin, view, shared style
 * and symbol dictionaries, reloads icon images and raises OnSkinChanged. The private constructor
 * selects DayWhite, so the first access to TheSkinResources already does a full load before any
 * handler can be attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.WpfResourcesLib
{
    public class SkinResources : ISkinResources
    {
        private const string SkinPath = "pack://application:,,,/WpfResourcesLib;Component/Skins/";

        #region Private struct SkinDefinition

        /// <summary>
        /// Pairs a skin's frame and view XAML file names with the colour returned by
        /// BackgroundColor.
        /// </summary>
        private struct SkinDefinition
        {
            public readonly string SkinName;
            public readonly string ViewSkinName;
            public readonly System.Drawing.Color bckColor;

            public SkinDefinition(string skinName, string viewSkinName, System.Drawing.Color backgroundColor)
            {
                SkinName = skinName;
                ViewSkinName = viewSkinName;
                bckColor = backgroundColor;
            }
        }
        #endregion

        #region Private Statics

        /// <summary>
        /// Each SkinType value has an entry. Night shares DayBlack's black background but has its
        /// own XAML files. An enum value with no entry makes the CurrentSkin setter throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<SkinType, SkinDefinition> SkinDictionary =
            new Dictionary<SkinType, SkinDefinition>() {
                { 
                    SkinType.DayWhite, 
                    new SkinDefinition(
                        skinName:"FrameDayWhite.xaml", 
                        viewSkinName:"ViewDayWhite.xaml", 
                        backgroundColor : System.Drawing.Color.White)
                     },
                { 
                    SkinType.DayBlack, 
                    new SkinDefinition(
                        skinName:"FrameDayBlack.xaml", 
                        viewSkinName:"ViewDayBlack.xaml", 
                        backgroundColor : System.Drawing.Color.Black)
                     },
                { 
                    SkinType.Night, 
                    new SkinDefinition(
                        skinName:"FrameNight.xaml", 
                        viewSkinName:"ViewNight.xaml", 
                        backgroundColor : System.Drawing.Color.Black)
                     }
            };

        private static readonly Object Lock = new object();
        private static ISkinResources _theSkinResources;
        public static ISkinResources TheSkinResources
        {
            get
            {
                // Double-checked creation: the outer test skips the lock once the instance exists,
                // and the inner test under Lock stops two racing threads from both constructing
                // it.
                if (_theSkinResources == null)
                {
                    lock (Lock)
                    {
                        if (_theSkinResources == null)
                            _theSkinResources = new SkinResources();
                    }
                }
                return _theSkinResources;
            }
        }
        #endregion

        #region Private Variables

        private SkinDefinition _currentSkinDef;
        private SkinType _currentSkin;
        private readonly ResourceDictionary _viewResources = new ResourceDictionary();
        private readonly ResourceDictionary _skinResources = new ResourceDictionary();
        private readonly ResourceDictionary _sharedStylesResources = new ResourceDictionary();
        private readonly ResourceDictionary _cmsSymbolsResources = new ResourceDictionary();

        #endregion

        #region Construction

        private SkinResources()
        {
            CurrentSkin = SkinType.DayWhite;
        }

        #endregion

        #region Private Functions

        private void Load()
        {
            OurCursors.LoadCursors();

            #region Load theme
            try
            {
                // Clearing first removes the previous skin's dictionaries, so switching skins does
                // not stack them.
                Application.Current.Resources.MergedDictionaries.Clear();

                var uriTheme = new Uri("PresentationFramework.Luna;V3.0.0.0;31bf3856ad364e35;component\\themes/Luna.normalcolor.xaml",
                                            UriKind.Relative);
                var luna = Application.LoadComponent(uriTheme) as ResourceDictionary;

                // Luna goes in first because WPF searches merged dictionaries from last to first,
                // so keys in the four dictionaries added after it take precedence over Luna's.
                Application.Current.Resources.MergedDictionaries.Add(luna);

                // The same ResourceDictionary instances are reused on every load, and setting
                // Source reloads their content from the new skin's file.
                _skinResources.Source = new Uri(Path.Combine(SkinPath, _currentSkinDef.SkinName), UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(_skinResources);

                _viewResources.Source = new Uri(Path.Combine(SkinPath, _currentSkinDef.ViewSkinName), UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(_viewResources);

                _sharedStylesResources.Source = new Uri(Path.Combine(SkinPath, "SharedStyles.xaml"), UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(_sharedStylesResources);

                _cmsSymbolsResources.Source = new Uri(Path.Combine(SkinPath, "CmsSymbols.xaml"), UriKind.RelativeOrAbsolute);
                Application.Current.Resources.MergedDictionaries.Add(_cmsSymbolsResources);
            }
            catch (Exception e)
            {
                // Any failure while loading the theme or a dictionary surfaces as this one
                // exception, with the original kept as the inner exception.
                throw new Exception("Could not load WPF skin resources", e);
            }

            // Runs after the new dictionaries are merged and outside the try, so its exceptions
            // are not wrapped.
            IconImages.ReloadImages();
            #endregion

            // Handlers receive null event args. During construction no handler can be attached
            // yet, so the initial load raises nothing.
            if (OnSkinChanged != null)
                OnSkinChanged(this, null);
        }
        #endregion

        /// <summary>
        /// The color of the application background.
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return _currentSkinDef.bckColor;
            }
        }

        #region ISkinResources Members

        /// <summary> Triggered when the current Skin changes. </summary>
        public event OnSkinChangedEvent OnSkinChanged;

        /// <summary> Current Skin. </summary>
        public SkinType CurrentSkin
        {
            get { return _currentSkin; }
            // Every assignment reloads all resources and raises OnSkinChanged, even when the value
            // equals the current skin.
            set
            {
                _currentSkin = value;
                _currentSkinDef = SkinDictionary[_currentSkin];
                Load();
            }
        }
        #endregion
    }
}

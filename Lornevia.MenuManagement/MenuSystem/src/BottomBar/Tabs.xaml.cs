/*
 * Builds a row of WPF radio-button tabs, one per mode, inside a panel, and labels them through an
 * optional language manager. Each tab's Tag holds a ModeInfo with the mode id and an optional
 * translation key, so captions can be rebuilt later. Load fetches the language manager from the
 * service locator, passes this control to its Advice, and relabels the tabs already added. Tabs
 * added before Load, or when no manager is found, show their raw key. Select checks the matching
 * tab asynchronously on the dispatcher, and the IMenu lifecycle members other than Load throw
 * NotSupportedException.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// Interaction logic for Tabs.xaml
    /// </summary>
    public partial class Tabs : UserControl, ITabBottomBarModes, IMenu, ILanguageUser
    {
        /// <summary>
        /// Stays null until Load finds the service, so every caption lookup checks it and falls
        /// back to the untranslated key.
        /// </summary>
        private ILanguageManager _languageManager;

        public Tabs()
        {
            InitializeComponent();
        }
        #region ITabBottomBarModes

        public void Add(List<string> modeNames)
        {
            foreach (var modeName in modeNames)
            {
                Add(modeName);
            }
        }

        /// <summary>
        /// The caption key is translationName when it is non-empty, else modeName. For example,
        /// Add("Edit") shows GetString("Edit"), or just "Edit" when there is no manager.
        /// </summary>
        public void Add(string modeName, string translationName = null)
        {
            RadioButton button = new RadioButton();
            button.SetResourceReference(RadioButton.StyleProperty, "BottomBarTab");
            if ( string.IsNullOrEmpty(translationName) )
            {
                button.Content = _languageManager != null ? _languageManager.GetString(modeName) : modeName;
            }
            else
            {
                button.Content = _languageManager != null ? _languageManager.GetString(translationName) : translationName;
            }
            button.Tag = new ModeInfo(modeName, translationName);

            this.panel.Children.Add(button);
        }

        public void Clear()
        {
            this.panel.Children.Clear();
        }

        /// <summary>
        /// The scan is queued with BeginInvoke, so it runs later on the UI thread. Only the first
        /// tab whose Id equals modeName is checked. If nothing matches, the current selection is
        /// left as it is.
        /// </summary>
        public void Select(string modeName)
        {
            if (Dispatcher != null)
            {
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                    new System.Windows.Threading.DispatcherOperationCallback((obj) =>
                    {
                        foreach (var item in panel.Children)
                        {
                            if (item is RadioButton)
                            {
                                RadioButton button = item as RadioButton;
                                IModeInfo info = button.Tag as IModeInfo;
                                if (info != null && modeName == info.Id)
                                {
                                    // Radio buttons sharing this panel form one group, so checking
                                    // this tab unchecks the previously selected one.
                                    button.IsChecked = true;
                                    break;
                                }
                            }
                        }
                        return null;
                    }
                ), null);
            }
        }
        #endregion

        #region IMenu
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            // The as cast yields null when the service is absent, which leaves captions as raw
            // keys.
            _languageManager = locator.LocateService(typeof(ILanguageManager)) as ILanguageManager;
            if ( _languageManager != null )
            {
                _languageManager.Advice(this);
                LoadTexts();
            }
        }

        /// <summary>
        /// Always reports true, and the setter ignores assigned values.
        /// </summary>
        public bool HasMenuItems { get { return true; } set { } }

        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            throw new NotSupportedException();
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            throw new NotSupportedException();
        }

        public bool Start()
        {
            throw new NotSupportedException();
        }

        public bool Stop()
        {
            throw new NotSupportedException();
        }

        public bool ReleaseServices()
        {
            throw new NotSupportedException();
        }
        #endregion

        #region ILanguageManager
        /// <summary>
        /// Uses the same key choice as Add, preferring UntranslatedName when non-empty and
        /// otherwise Id. Children that are not RadioButtons are skipped. Radio buttons without a
        /// mode-info Tag are labelled "Unknown".
        /// </summary>
        private void LoadTexts()
        {
            if (_languageManager != null)
            {
                foreach (var item in this.panel.Children)
                {
                    RadioButton button = item as RadioButton;
                    if ( button != null )
                    {
                        IModeInfo info = button.Tag as IModeInfo;
                        if (info != null)
                        {
                            button.Content = _languageManager.GetString(string.IsNullOrEmpty(info.UntranslatedName) ? info.Id : info.UntranslatedName);
                        }
                        else
                        {
                            button.Content = "Unknown";
                        }
                    }
                }
            }
        }

        public void OnLanguageChanged(object sender, EventArgs e)
        {
            LoadTexts();
        }
        #endregion

    }

    /// <summary>
    /// Immutable pair stored in each tab's Tag. UntranslatedName is null or empty when the id
    /// itself serves as the translation key.
    /// </summary>
    public class ModeInfo : IModeInfo
    {
        public ModeInfo(string id, string untranslatedName)
        {
            Id = id;
            UntranslatedName = untranslatedName;
        }

        public string Id { get; private set; }
        public string UntranslatedName { get; private set; }
    }
}

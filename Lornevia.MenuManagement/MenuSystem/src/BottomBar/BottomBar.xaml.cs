/*
 * Backs the bottom bar control, which hosts a tab strip, a workspace control and two beamformer
 * on/off displays, with a BottomBarData instance as its binding source. Load reads child nodes of
 * the menu XML to show or hide and load the tabs and workspace, creates one on/off state wrapper
 * for the launcher, then hands the same node to the data object. The mode interfaces forward to
 * the tab strip, which lets BottomBarData, holding this control as its parent, rebuild and select
 * tabs. A "UseUTC" bool parameter in a private ParameterProvider drives the data object's UseUTC
 * flag, and the persist-state members save and restore that flag under "UseUtc".
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;
using Lornevia.FormsAndControls.CommonWpfForms.OnOffMonitor;

namespace Lornevia.MenuManagement.BottomBar
{
    /// <summary>
    /// Interaction logic for BottomBar.xaml
    /// </summary>
    public partial class BottomBar : UserControl, IMenu, IComponentRunControl, IBottomBarModes, ITabBottomBarModes, ICustomBottomBarModes, IObjectInfo, IParameterProviderDN, IPersistStateDN
    {
        /// <summary>
        /// View model bound to the whole bar; it also gets this control as its parent so its
        /// parameter notifications can rebuild and select tabs.
        /// </summary>
        readonly BottomBarData _bottomBarData;
        /// <summary>
        /// Backs every IParameterProviderDN member below, so external clients see only the
        /// parameters registered here.
        /// </summary>
        private readonly ParameterProvider _parameterProvider = new ParameterProvider();
        /// <summary>
        /// Published as "UseUTC"; its changes reach _bottomBarData through
        /// ParameterProviderParameterChanged.
        /// </summary>
        private readonly BoolParameter _useTimeFormatUTCParameter = new BoolParameter();

        /// <summary>
        /// Created by LoadState_r and reused by SaveState_r; it stays null until a state load, so a
        /// save before any load writes nothing.
        /// </summary>
        private ParamStg _paramStg;
        /// <summary>
        /// Created on the first Load that has a non-null node; later loads keep this first
        /// instance.
        /// </summary>
        private TruOnOffStateViewModelsWrapper _truOnOffStateViewModelsWrapper;

        public BottomBar()
        {
            ((IObjectInfo)this).Name = "BottomBar";
            InitializeComponent();
            // A local null overrides the inherited DataContext, so these children do not pick up
            // the BottomBarData assigned a few lines below.
            workspaceControl.DataContext = null;
            Beamformer1.DataContext = null;
            Beamformer2.DataContext = null;
            // Created after InitializeComponent so the named child controls exist before anything
            // binds.
            _bottomBarData = new BottomBarData(this);
            DataContext = _bottomBarData;
            // Registered with a default of false, so UTC display is off until the parameter or
            // stored state says otherwise.
            _parameterProvider.Add(_useTimeFormatUTCParameter.Initialize("UseUTC", "Use UTC time format (true)", false));
            _parameterProvider.ParameterChanged += ParameterProviderParameterChanged;
        }

        private void ParameterProviderParameterChanged(object sender, ParameterChangedEventArgs args)
        {
            // Only "UseUTC" is handled; changes to any other name are ignored.
            switch (args.Name)
            {
                case "UseUTC":
                    _bottomBarData.UseUTC = _useTimeFormatUTCParameter.Value;
                    break;
            }
        }

        /// <summary>
        /// When menuItemNode is null the child controls keep their current visibility and no
        /// wrapper is created, but the data object still gets the null node, which collapses the
        /// bar.
        /// </summary>
        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            if (menuItemNode != null)
            {
                //   Tabs
                XmlNode tabNode = menuItemNode.SelectSingleNode("Tabs");
                // A missing "Tabs" node hides the tab strip instead of loading it.
                tabs.Visibility = tabNode != null ? Visibility.Visible : Visibility.Collapsed;
                if (tabNode != null)
                {
                    tabs.Load(tabNode, locator);
                }

                //   SaWorkSpaceControl
                XmlNode saworkSpaceMenu = menuItemNode.SelectSingleNode("SaWorkspaceMenu");
                // Same rule as the tabs: the workspace control is shown only when its
                // "SaWorkspaceMenu" node exists.
                workspaceControl.Visibility = saworkSpaceMenu != null 
                    ? Visibility.Visible : Visibility.Collapsed;
                if (saworkSpaceMenu != null)
                {
                    workspaceControl.Load(saworkSpaceMenu, locator);
                }

                // This guard makes repeated Load calls reuse the first wrapper, so the static
                // launcher property keeps pointing at the same instance.
                if (_truOnOffStateViewModelsWrapper == null)
                {
                    _truOnOffStateViewModelsWrapper = new TruOnOffStateViewModelsWrapper(Beamformer1, Beamformer2, menuItemNode, locator);
                    TruOnOffLauncher.BeamformerViewModelsWrapper = _truOnOffStateViewModelsWrapper;
                }
            }

            // Runs even for a null node, so the data object still looks up its services and
            // subscriptions.
            _bottomBarData.Load(menuItemNode, locator);
        }

        #region IMenu Members
        /// <summary>
        /// Always reports true; the setter discards any value.
        /// </summary>
        public bool HasMenuItems { get => true; set { } }
        #endregion

        #region IBottomBarModes Members
        public void Add(List<string> modeNames)
        {
            tabs.Add(modeNames);
        }
        #endregion

        #region ICustomBottomBarModes Members
        /// <summary>
        /// Returns null when no workspace button is registered under that name.
        /// </summary>
        public IButtonBuilder GetCustomButton(string name)
        {
            IButtonBuilder builder = null;
            workspaceControl.Buttons.TryGetValue(name, out builder);
            return builder;
        }
        #endregion

        #region ITabBottomBarModes Members
        /// <summary>
        /// Forwards both names unchanged; translationName may stay null.
        /// </summary>
        public void Add(string modeName, string translationName = null)
        {
            tabs.Add(modeName, translationName);
        }

        public void Clear()
        {
            tabs.Clear();
        }

        public void Select(string modeName)
        {
            tabs.Select(modeName);
        }
        #endregion

        #region IObjectInfo Members

        /// <summary>
        /// CLSID, MetaObject and Owner all return null, SubObjectsCount is 0 and EnumSubObjects
        /// yields null, so no sub-objects are exposed.
        /// </summary>
        string IObjectInfo.CLSID
        {
            get { return null; }
        }

        private string _description = "The BottomBar";
        string IObjectInfo.Description
        {
            get { return _description; }
            set { _description = value; }
        }

        void IObjectInfo.EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        int IObjectInfo.ID
        {
            get;
            set;
        }

        object IObjectInfo.MetaObject
        {
            get { return null; }
        }

        string IObjectInfo.Name
        {
            get;
            set;
        }

        object IObjectInfo.Owner
        {
            get { return null; }
        }

        int IObjectInfo.SubObjectsCount
        {
            get { return 0; }
        }

        #endregion

        #region IParameterProviderDN Members

        /// <summary>
        /// Each member of this region passes its arguments straight to _parameterProvider and
        /// returns its result code unchanged.
        /// </summary>
        public void CloseSubscriptionEx_r(string parameterName, int cookie, out int result)
        {
            _parameterProvider.CloseSubscriptionEx_r(parameterName, cookie, out result);
        }

        public void EnumParameters_r(out object enumerator, out int result)
        {
            _parameterProvider.EnumParameters_r(out enumerator, out result);
        }

        public void FindParameter_r(string parameterName, out object parameter, out int result)
        {
            _parameterProvider.FindParameter_r(parameterName, out parameter, out result);
        }

        public void GetErrorInformation(out string info)
        {
            _parameterProvider.GetErrorInformation(out info);
        }

        public void GetFirstParameter_r(out string parameterName, out int result)
        {
            _parameterProvider.GetFirstParameter_r(out parameterName, out result);
        }

        public void GetNextParameter_r(out string parameterName, out int result)
        {
            _parameterProvider.GetNextParameter_r(out parameterName, out result);
        }

        public void GetParameterAttribute_r(string parameterName, string attributeName, out object attribute, out int result)
        {
            _parameterProvider.GetParameterAttribute_r(parameterName, attributeName, out attribute, out result);
        }

        public void GetParameterByTime_r(string parameterName, ulong time, out object parameterValue, out int result)
        {
            _parameterProvider.GetParameterByTime_r(parameterName, time, out parameterValue, out result);
        }

        public void GetParameterCount_r(out int count, out int result)
        {
            _parameterProvider.GetParameterCount_r(out count, out result);
        }

        public void GetParameter_r(string parameterName, out object parameterValue, out int result)
        {
            _parameterProvider.GetParameter_r(parameterName, out parameterValue, out result);
        }

        public void SerializeParameterInfo_r(string parameterName, object storage, out int result)
        {
            _parameterProvider.SerializeParameterInfo_r(parameterName, storage, out result);
        }

        public void SetParameterAttribute_r(string parameterName, string attributeName, object attributeValue, out int result)
        {
            _parameterProvider.SetParameterAttribute_r(parameterName, attributeName, attributeValue, out result);
        }

        public void SetParameterByTime_r(string parameterName, object parameterValue, ulong time, out int result)
        {
            _parameterProvider.SetParameterByTime_r(parameterName, parameterValue, time, out result);
        }

        public void SetParameter_r(string parameterName, object parameterValue, out int result)
        {
            _parameterProvider.SetParameter_r(parameterName, parameterValue, out result);
        }

        public void SubscribeEx1_r(string parameterName, object notificationCallback, out int cookie, out object parameterValue, out int result)
        {
            _parameterProvider.SubscribeEx1_r(parameterName, notificationCallback, out cookie, out parameterValue, out result);
        }

        public void SubscribeEx_r(string parameterName, object notificationCallback, int cookie, out int result)
        {
            _parameterProvider.SubscribeEx_r(parameterName, notificationCallback, cookie, out result);
        }

        #endregion

        #region IPersistStateDN Members

        /// <summary>
        /// Reports success in every case. A missing "UseUtc" entry leaves the current flag
        /// unchanged because that flag is the default. The restored value is then written into the
        /// published parameter so the provider shows the same setting.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0; // S_OK;
            _paramStg = new ParamStg(pUnkStateContext);
            if (_bottomBarData != null)
            {
                _bottomBarData.UseUTC = _paramStg.GetBoolValue("UseUtc", _bottomBarData.UseUTC);
                _useTimeFormatUTCParameter.Set(_bottomBarData.UseUTC);
            }
        }

        /// <summary>
        /// Writes only after LoadState_r has created the storage wrapper; otherwise nothing is
        /// saved and success is still reported.
        /// </summary>
        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0; // S_OK;
            if (_bottomBarData != null && _paramStg != null)
            {
                _paramStg.SetBoolValue("UseUtc", _bottomBarData.UseUTC);
            }
        }

        #endregion

        #region IConfiguration Members
        /// <summary>
        /// Always returns true. The flags read here decide which subscriptions BottomBarData.Load
        /// makes, so this must run before Load to take effect.
        /// </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            _bottomBarData.LoadConfiguration(stg);
            return true;
        }
        #endregion

        #region IComponentRunControl Members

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

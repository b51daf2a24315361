/*
 * A WPF user control that shows a row of top-bar value displays built from menu XML and keeps
 * their visibility in step with a ValuesList model. Items come either from Load, which walks the
 * children of a configuration node, or from RegisterItem. Both paths go through AddItem, which
 * builds a ValueArea or TwoValueArea, tags it with its menu node, adds it to the panel and records
 * it in the list. When the list raises its change event, each panel child is shown or collapsed to
 * match, and the tagged node's IsVisible is updated with it. Persisted state is one "ValuesList"
 * string, and the parameter provider interface is forwarded to a single ParameterProvider that the
 * list shares.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.CommonAndInterfaces.Utility.Parameter.Provider;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// Interaction logic for Values.xaml
    /// </summary>
    public partial class Values : UserControl, IMenu, IComponentRunControl, IObjectInfo, IParameterProviderDN, IPersistStateDN, IRegisterMenuItem
    {
        /// <summary>
        /// Recomputed after every add or remove as whether the panel has any children, so a value
        /// set through HasMenuItems lasts only until the next such call.
        /// </summary>
        private bool _hasMenuItems = false;
        private string _description = "The TopBar Values area";
        private string _name = "ValuesArea";

        /// <summary>
        /// The same instance is handed to _valuesList in the constructor, and every
        /// IParameterProviderDN member forwards to it.
        /// </summary>
        private readonly ParameterProvider _parameterProvider = new ParameterProvider();

        /// <summary>
        /// Only assigned in Load, so items registered before Load are built with a null locator.
        /// </summary>
        private IServiceLocator _locator;
        #region IMenu interface implementation

        private readonly ValuesList _valuesList;

        public Values()
        {
            InitializeComponent();
            _valuesList = new ValuesList(_parameterProvider);
            // Subscribed here so that any later change to the list, including one made by
            // LoadState_r, reapplies visibility to the panel.
            _valuesList.OnValuesListChanged += ValuesListOnValuesListChanged;
        }

        /// <summary>
        /// Read from Load's node and passed to every TopValueItem built there; only the exact
        /// attribute text "true" turns it on.
        /// </summary>
        bool _timeoutSignalled;

        public void Load(XmlNode menuItemNode, IServiceLocator locator)
        {
            _locator = locator;
            // The locator is stored before this check, so a null node still sets it and simply
            // adds no items.
            if (menuItemNode == null) return;

            _timeoutSignalled = XmlUtilities.GetXmlAttribute(menuItemNode, "timeoutSignalled") == "true";

            foreach (XmlNode node in menuItemNode.ChildNodes)
            {
                // Only comments are skipped here; other non-element nodes reach AddItem, which
                // returns early because their Attributes is null.
                if (node.NodeType == XmlNodeType.Comment) continue;
                AddItem(new TopValueItem(node, true, _timeoutSignalled));
            }
        }

        public bool HasMenuItems
        {
            get { return _hasMenuItems; }
            set { _hasMenuItems = value; }
        }

        #endregion

        #region IObjectInfo implementation

        /// <summary>
        /// Fixed answers: no class id, no owner or meta object, and zero sub-objects.
        /// </summary>
        string IObjectInfo.CLSID
        {
            get { return null; }
        }

        string IObjectInfo.Description
        {
            get { return _description; }
            set { _description = value; }
        }

        void IObjectInfo.EnumSubObjects(out object ppIUnkEnum)
        {
            ppIUnkEnum = null;
        }

        /// <summary>
        /// Plain stored value with no other use in this class.
        /// </summary>
        int IObjectInfo.ID { get; set; }

        object IObjectInfo.MetaObject
        {
            get { return null; }
        }

        string IObjectInfo.Name
        {
            get { return _name; }
            set { _name = value; }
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

        #region IParameterProviderDN implementation

        /// <summary>
        /// Each member in this region passes its arguments and out results straight to
        /// _parameterProvider.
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

        #region Implementation of IPersistStateDN

        /// <summary>
        /// Load the persisted state of an object from a state context pointer.
        /// </summary>
        public void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            // Always reports success; nothing below changes it.
            result = 0;

            ParamStg paramStorage = new ParamStg(pUnkStateContext);

            // When bit 0x01 of the flag is set (for example flag 3, since 3 & 1 = 1), the fallback
            // is a fixed default naming three values; otherwise the fallback is the list's current
            // string, so a missing stored entry leaves the list unchanged.
            if ((persistStateFlag & 0x01) != 0)
            {
                _valuesList.ValuesListString = paramStorage.GetStrValue("ValuesList", "OwnShipNavigation|1;OwnShipHeading|1;OwnShipSpeed|1;");
            }
            else
            {
                _valuesList.ValuesListString = paramStorage.GetStrValue("ValuesList", _valuesList.ValuesListString);
            }
        }

        public void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result)
        {
            result = 0;

            ParamStg paramStorage = new ParamStg(pUnkStateContext);

            // Writes the same key LoadState_r reads, so the list string round-trips through the
            // storage context.
            paramStorage.SetStrValue("ValuesList", _valuesList.ValuesListString);
        }

        #endregion
        #region Implementation of IRegisterMenuItem

        public void RegisterItem(IMenuItemNode menuItemNode)
        {
            AddItem(menuItemNode);
        }

        public void UnRegisterItem(IMenuItemNode menuItemNode)
        {
            // Matches on ItemName against ValueName, which AddItem set from the node's name
            // attribute; if the two differ, nothing is removed.
            UnRegisterItem(menuItemNode.ItemName);
        }
      
        public void UnRegisterItem(string itemName)
        {
            UIElement remove = null;
            // Only the first matching child is taken, and it is removed after the loop so the
            // collection isn't changed while it is being enumerated.
            foreach (UIElement item in     panel.Children)
            {
                ITopBarValue value = item as ITopBarValue;
                if (value != null)
                {
                    if (itemName == value.ValueName)
                    {
                        remove = item;
                        break;
                    }
                }
            }
            if (remove != null)
            {
                panel.Children.Remove(remove);
            }
            // The matching entry in _valuesList isn't touched here, so it stays in
            // RegisteredItems.
            _hasMenuItems = (panel.Children.Count > 0);
        }

        public Dictionary<string, IValueItem> RegisteredItems
        {
            // Exposes the list's ValueItemDictionary rather than the panel's children.
            get { return _valuesList.ValueItemDictionary; }
        }

        private void ValuesListOnValuesListChanged(object sender, EventArgs e)
        {
            UpdateValuesVisibility();
        }

        private void UpdateValuesVisibility()
        {
            // Every child is cast to ITopBarValue and to Control; this holds because AddItem only
            // adds ValueArea or TwoValueArea instances.
            foreach (ITopBarValue value in panel.Children)
            {
                value.ValueVisibility = _valuesList.IsItemVisible(value.ValueName) ? Visibility.Visible : Visibility.Collapsed;
                IMenuItemNode menuItemNode = ((Control)value).Tag as IMenuItemNode;
                if (menuItemNode != null)
                {
                    // Keeps the menu node's own flag equal to the visibility just applied.
                    menuItemNode.IsVisible = value.ValueVisibility == Visibility.Visible;
                }
            }
        }

        private void AddItem(IMenuItemNode menuItemNode)
        {
            XmlNode node = menuItemNode.ItemNode;
            bool visible = menuItemNode.IsVisible;

            // Non-element nodes return here without recomputing _hasMenuItems.
            if (node.Attributes == null) return;

            XmlAttribute nameAttribute = node.Attributes["name"];
            XmlAttribute prefixAttribute = node.Attributes["prefix"];

            // A missing prefix attribute gives an empty prefix.
            string prefix = prefixAttribute != null ? prefixAttribute.InnerText : "";

            // Without a name attribute nothing is added, since the name identifies the item in the
            // panel and in the list.
            if (nameAttribute != null)
            {
                ITopBarValue areaToAdd = null;
                // The element name picks the display kind; any other name leaves areaToAdd null
                // and nothing is added.
                switch (node.Name)
                {
                    case "Value":
                        TopLineValueParameter topLineValue = new TopLineValueParameter(menuItemNode, node, _locator);
                        areaToAdd = new ValueArea(topLineValue, nameAttribute.InnerText, visible ? Visibility.Visible : Visibility.Collapsed);
                        break;
                    case "TwoValue":
                        // Uses the first two child nodes in document order, so a comment placed
                        // before the value nodes would be taken as one of them.
                        TopLineValueParameter topLineValue1 = new TopLineValueParameter(menuItemNode, node.ChildNodes[0], _locator);
                        TopLineValueParameter topLineValue2 = new TopLineValueParameter(menuItemNode, node.ChildNodes[1], _locator);
                        areaToAdd = new TwoValueArea(topLineValue1, topLineValue2, nameAttribute.InnerText, visible ? Visibility.Visible : Visibility.Collapsed);
                        break;
                }

                if (areaToAdd != null)
                {
                    ((Control)areaToAdd).Tag = menuItemNode;
                    areaToAdd.ValueName = nameAttribute.InnerText;
                    panel.Children.Add((UIElement)areaToAdd);

                    // The node's visibility is proposed to the list, which may change
                    // item.IsVisible in UpdateItem, for instance to a state restored earlier.
                    ValuesList.ValueItem item = new ValuesList.ValueItem(areaToAdd.ValueName, prefix, visible,true);
                    _valuesList.UpdateItem(item, false);
                    // If the list overrode the proposed visibility, the control is corrected here;
                    // the menu node's IsVisible is left as it was until the next list change.
                    if (item.IsVisible != visible)
                    {
                        areaToAdd.ValueVisibility = item.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
              }
            _hasMenuItems = (panel.Children.Count > 0);
        }
        #endregion

        #region IComponentRunControl Members

        /// <summary>
        /// Every IComponentRunControl member throws NotSupportedException, so this control can't be
        /// driven through that lifecycle.
        /// </summary>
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


    }
}

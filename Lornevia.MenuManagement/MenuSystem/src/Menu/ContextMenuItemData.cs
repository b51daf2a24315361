using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.Utility;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A button that shows its parameter's value and unit and steps it with minus and plus; its
    /// context (Button/Context) lists the parameter's pick list and may hold an edit field and an
    /// "apply to all" button. ThreePartite items show minus, value and plus; Single items only the
    /// value.
    /// </summary>
    public class ContextMenuItemData : MenuItemData, IContextMenuItemData
    {
        private readonly ObservableCollection<IParameterShowValues> _listItems = new ObservableCollection<IParameterShowValues>();

        public ContextMenuItemData(IParamStg stateStorage, IMenuSystem menuSystem, MenuItemSizes menuItemSizes, bool isThreePartite)
            : base(stateStorage, menuItemSizes)
        {
            MenuSystem = menuSystem;
            IsThreePartite = isThreePartite;
        }

        public IMenuSystem MenuSystem { get; private set; }

        public bool IsThreePartite { get; private set; }

        public override void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
        {
            base.LoadData(menuItemNode, locator, defaultHeight);
            XmlNode contextNode = menuItemNode.SelectSingleNode("Button/Context");
            HasContext = contextNode != null || (Parameter != null && Parameter.ParameterList != null);
            HasApplyToAll = XmlUtilities.GetXmlAttribute(contextNode, "hasApplyToAll") == "true";
            HasEditField = XmlUtilities.GetXmlAttribute(contextNode, "edit") == "true";
            FillListItems();
        }

        /// <summary>
        /// The value as the parameter last reported it, without unit.
        /// </summary>
        public string Value
        {
            get { return TheValue; }
        }

        public string Unit
        {
            get { return TheUnit; }
        }

        public int SelectedIndex { get; private set; }

        /// <summary>
        /// Picks an item of the pick list: the parameter takes its value.
        /// </summary>
        public void SelectListItem(int index)
        {
            if (Parameter != null)
            {
                Parameter.SelectIndex = index;
            }
        }

        public override void OnParameterChanged(object sender, ButtonParameterEventArgs e)
        {
            base.OnParameterChanged(sender, e);
            TheValue = e.Value;
            TheUnit = e.Unit;
            SelectedIndex = e.SelectedIndex;
            TitleTail = e.TitleTail;
            Notify("Value");
            Notify("Unit");
            Notify("SelectedIndex");
            Notify("Title");
            FillListItems();
            BlinkHasChanged(e);
        }

        #region IContextMenuItemData

        public Control ParentControl { get; set; }

        public bool HasApplyToAll { get; set; }

        public bool HasEditField { get; set; }

        public bool Undetermined { get; set; }

        public ObservableCollection<IParameterShowValues> ListItems
        {
            get { return _listItems; }
        }

        #endregion

        private void FillListItems()
        {
            var list = Parameter != null ? Parameter.ParameterList as IEnumerable<IParameterShowValues> : null;
            _listItems.Clear();
            if (list == null)
                return;
            foreach (var item in list)
            {
                _listItems.Add(item);
            }
        }
    }
}

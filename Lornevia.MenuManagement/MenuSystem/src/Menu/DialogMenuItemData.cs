/*
 * Menu item that opens a dialog: LoadData runs the base loading, then builds a DialogHelper from
 * the item's Button child node, and DoCommand launches that dialog with the item's state storage.
 */
using System.Xml;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.MenuManagement.MenuParameters;

namespace Lornevia.MenuManagement.Menu
{
    public class DialogMenuItemData : MenuItemData
    {
        private DialogHelper _dialogHelper;

        public DialogMenuItemData(IParamStg stateStorage, MenuItemSizes menuItemSizes) : base(stateStorage, menuItemSizes)
        {
        }

        public override void LoadData(XmlNode menuItemNode, IServiceLocator locator, double defaultHeight)
        {
            base.LoadData(menuItemNode, locator, defaultHeight);
            _dialogHelper = new DialogHelper(null, menuItemNode.SelectSingleNode("Button"), locator);
        }

        public override void DoCommand()
        {
            // If LoadData has not run yet, the helper is still null and invoking the item does
            // nothing.
            _dialogHelper?.LaunchDialog(StateStorage);
        }
    }
}

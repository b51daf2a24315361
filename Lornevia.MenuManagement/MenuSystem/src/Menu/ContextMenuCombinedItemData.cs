using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A ThreePartiteCombined button: a three-part button whose context also holds the menu items
    /// of its Button/Context node (SubMenuItems).
    /// </summary>
    public class ContextMenuCombinedItemData : ContextMenuItemData
    {
        public ContextMenuCombinedItemData(IParamStg stateStorage, IMenuSystem menuSystem, MenuItemSizes menuItemSizes, bool isThreePartite)
            : base(stateStorage, menuSystem, menuItemSizes, isThreePartite)
        {
        }
    }
}

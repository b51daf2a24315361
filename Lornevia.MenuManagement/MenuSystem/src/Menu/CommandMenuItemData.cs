/*
 * Menu item that runs its command by forwarding DoCommand to the inherited Parameter, adding
 * nothing else to the base class.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    public class CommandMenuItemData : MenuItemData
    {
        public CommandMenuItemData(IParamStg stateStorage, MenuItemSizes menuItemSizes) : base(stateStorage, menuItemSizes)
        {
        }

        public override void DoCommand()
        {
            Parameter.DoCommand();
        }
    }
}

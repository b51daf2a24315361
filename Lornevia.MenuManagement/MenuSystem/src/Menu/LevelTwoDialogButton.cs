using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A dialog button of a level two tab.
    /// </summary>
    public class LevelTwoDialogButton : CommandButton
    {
        public LevelTwoDialogButton(IMenuSystem menuSystem, IMenuItemData data)
            : base(menuSystem, data)
        {
        }
    }
}

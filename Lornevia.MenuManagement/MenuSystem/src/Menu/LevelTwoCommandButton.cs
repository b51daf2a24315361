using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A command button of a level two tab.
    /// </summary>
    public class LevelTwoCommandButton : CommandButton
    {
        public LevelTwoCommandButton(IMenuSystem menuSystem, IMenuItemData data)
            : base(menuSystem, data)
        {
        }
    }
}

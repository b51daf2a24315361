using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A value button of a level two tab.
    /// </summary>
    public class LevelTwoContextButton : ContextButton
    {
        public LevelTwoContextButton(IMenuSystem menuSystem, IMenuItemData data, bool single, IMenuAdministrator menuAdministrator)
            : base(menuSystem, data, single, menuAdministrator)
        {
        }
    }
}

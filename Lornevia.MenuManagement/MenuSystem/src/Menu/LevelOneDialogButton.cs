using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A dialog button of level one.
    /// </summary>
    public class LevelOneDialogButton : CommandButton
    {
        public LevelOneDialogButton(IMenuSystem menuSystem, IMenuItemData data)
            : base(menuSystem, data)
        {
        }
    }
}

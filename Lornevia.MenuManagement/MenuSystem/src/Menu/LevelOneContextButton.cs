/*
 * Gives level one menus their own ContextButton type, which adds no members or behaviour of its
 * own.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A value button of level one.
    /// </summary>
    public class LevelOneContextButton : ContextButton
    {
        /// <summary>
        /// Forwards every argument unchanged, so ContextButton alone decides what single and
        /// menuAdministrator do.
        /// </summary>
        public LevelOneContextButton(IMenuSystem menuSystem, IMenuItemData data, bool single, IMenuAdministrator menuAdministrator)
            : base(menuSystem, data, single, menuAdministrator)
        {
        }
    }
}

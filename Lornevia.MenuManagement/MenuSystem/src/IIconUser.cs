using System;

namespace Lornevia.MenuManagement
{
    /// <summary>
    /// Shows an icon or a text as its icon manager's UseIcon says.
    /// </summary>
    public interface IIconUser
    {
        void OnUseIcon(object sender, EventArgs e);
    }
}

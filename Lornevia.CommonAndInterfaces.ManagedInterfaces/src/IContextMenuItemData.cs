/*
 * Extends menu item data with a parent control, flags for apply-to-all, edit field and
 * undetermined state, and an observable list of items.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IContextMenuItemData : IMenuItemData
    {
        Control ParentControl { get; set; }

        bool HasApplyToAll { get; set; }

        bool HasEditField { get; set; }

        bool Undetermined { get; set; }

        ObservableCollection<IParameterShowValues> ListItems { get; }
    }
}

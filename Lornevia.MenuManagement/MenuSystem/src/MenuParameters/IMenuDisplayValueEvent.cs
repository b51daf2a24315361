/*
 * Describes a display value at the moment it changes, for the button or field that shows it. It
 * carries the shown and internal texts, the unit, the pick-list items and selection, the state
 * flags, the plus/minus state and the input status.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// What a display value change tells the button or field that shows it.
    /// </summary>
    public interface IMenuDisplayValueEvent
    {
        string ValueText { get; }
        string InternalValueText { get; }
        string Unit { get; }
        IMenuDisplayValueItems ValueItems { get; }
        int SelectedIndex { get; }
        bool IsManual { get; }
        bool IsEnabled { get; }
        bool IsVisible { get; set; }
        bool IsDefault { get; }
        bool ApplyToAll { get; set; }
        bool IsBlinking { get; set; }
        bool IsTimeout { get; }
        bool CanClose { get; }
        bool ChangeSign { get; }
        /// <summary>
        /// Tells which of plus and minus is currently active.
        /// </summary>
        PlusMinusState PlusMinusState { get; }
        InputStatus InputStatus { get; }
        string TitleTail { get; set; }
        string ToolTip { get; set; }
    }
}

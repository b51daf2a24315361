/*
 * Lists the attributes a menu value's source reports beside the value, generic over its type. They
 * cover the range, default and command values, state flags, texts, input status, an optional value
 * list and the Auto state. Only Minimum and Maximum can be set.
 */
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.MenuParameters
{
    /// <summary>
    /// The attributes of a menu value as the parameter source reports them.
    /// </summary>
    public interface IMenuAttributes<T>
    {
        T Minimum { get; set; }
        T Maximum { get; set; }
        T DefaultValue { get; }
        T Command { get; }
        bool IsManual { get; }
        bool IsEnabled { get; }
        bool IsLocked { get; }
        bool IsVisible { get; }
        bool IsBlinking { get; }
        bool ApplyToAll { get; }
        bool HasValidationChanges { get; }
        string TitleTail { get; }
        string ToolTip { get; }
        InputStatus InputStatus { get; }
        AngleType AngleType { get; }
        bool IsDisabledByValue { get; }
        IValueList ValueList { get; }
        /// <summary>
        /// Disabled means the pick list carries no Auto item; On and Off both keep it.
        /// </summary>
        AutoAttribute AutoListItem { get; }
    }
}

using System.Windows;

namespace Lornevia.MenuManagement.TopBar
{
    /// <summary>
    /// One readout area of the top bar, found by its value name.
    /// </summary>
    public interface ITopBarValue
    {
        string ValueName { get; set; }
        Visibility ValueVisibility { get; set; }
    }
}

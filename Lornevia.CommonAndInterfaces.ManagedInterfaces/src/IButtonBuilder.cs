/*
 * Holds button state: checked, enabled and visibility each have a settable property and a matching
 * change event, plus a name.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public interface IButtonBuilder
    {
        bool IsChecked { get; set; }
        bool Enabled { get; set; }
        Visibility Visibility { get; set; }
        string Name { get; set; }

        event EventHandler CheckedChanged;
        event EventHandler EnabledChanged;
        event EventHandler VisibilityChanged;
    }
}

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Lornevia.FormsAndControls.CommonWpfControls
{
    /// <summary>
    /// Gives every tab of a tab control the size of its largest tab, so the control keeps one size
    /// when the tab changes.
    /// </summary>
    public static class TabControlHelper
    {
        public static void AdjustToLargestTab(TabControl tabControl)
        {
            var contents = tabControl.Items.OfType<TabItem>().Select(tab => tab.Content).OfType<FrameworkElement>().ToList();
            double width = 0;
            double height = 0;
            foreach (var content in contents)
            {
                content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                width = Math.Max(width, content.DesiredSize.Width);
                height = Math.Max(height, content.DesiredSize.Height);
            }
            foreach (var content in contents)
            {
                content.MinWidth = width;
                content.MinHeight = height;
            }
        }
    }
}

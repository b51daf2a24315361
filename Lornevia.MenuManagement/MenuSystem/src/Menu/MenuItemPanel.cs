using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// One panel of menu buttons (level one, or one tab of level two), stacked top to bottom.
    /// </summary>
    public class MenuItemPanel : StackPanel, IMenuItemPanel
    {
        public MenuItemPanel()
        {
            CanClose = true;
        }

        /// <summary>
        /// Adds the item with its height (0 keeps the item's own height) and the space above it; a null
        /// item adds only the space.
        /// </summary>
        public void AddMenuItem(UIElement menuItem, double height, double spaceAfter)
        {
            var element = menuItem as FrameworkElement ?? new Border();
            if (height > 0)
            {
                element.Height = height;
            }
            element.Margin = new Thickness(0, spaceAfter, 0, 0);
            Children.Add(menuItem ?? element);
        }

        public bool Visible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility EdgeVisibility { get; set; }

        /// <summary>
        /// Hides the open contexts of the items in this panel.
        /// </summary>
        public void CloseContextAreas()
        {
            Lornevia.MenuManagement.Menu.MenuSystem.CloseChildrenMenuItems(this);
        }

        public bool CanClose { get; set; }

        public IMenuSystem MenuSystem { get; set; }
    }
}

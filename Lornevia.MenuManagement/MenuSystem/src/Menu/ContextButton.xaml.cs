/*
 * Builds the button for one value menu item from its item data and routes clicks to that data.
 * Minus and plus step the value. The centre toggles the pick list, or steps the value up when
 * there is no context. A click in the list selects that entry through the data. The list's
 * visibility is the button's whole context state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A menu button for a value item: minus and plus step the value (a Single item has neither),
    /// the centre opens its context (the pick list) or, without context, steps the value up. Picking
    /// an item sets the parameter and closes the context.
    /// </summary>
    public partial class ContextButton : UserControl, IMenuItem
    {
        protected readonly IMenuSystem MenuSystem;
        protected readonly IMenuItemData Data;

        public ContextButton(IMenuSystem menuSystem, IMenuItemData data, bool single, IMenuAdministrator menuAdministrator)
        {
            InitializeComponent();
            MenuSystem = menuSystem;
            Data = data;
            DataContext = data;
            CanClose = true;
            if (single)
            {
                minusButton.Visibility = Visibility.Collapsed;
                plusButton.Visibility = Visibility.Collapsed;
            }
            // Item data that has a context gets a back reference to this control.
            var contextData = data as IContextMenuItemData;
            if (contextData != null)
            {
                contextData.ParentControl = this;
            }
        }

        public IMenuItemPanel OwnerPanel { get; set; }

        public bool ContextVisible
        {
            get { return contextList.Visibility == Visibility.Visible; }
            // Collapsed rather than Hidden, so a closed list takes no layout space.
            set { contextList.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        public bool CanClose { get; set; }

        private void MinusClick(object sender, RoutedEventArgs e)
        {
            Data.Decrement(Accelerate.PressedStop);
        }

        private void PlusClick(object sender, RoutedEventArgs e)
        {
            Data.Increment(Accelerate.PressedStop);
        }

        private void CenterClick(object sender, RoutedEventArgs e)
        {
            if (Data.HasContext)
            {
                // The toggle is taken from the state before CloseContextAreas runs, so closing the
                // other areas does not change which way it goes.
                bool show = !ContextVisible;
                MenuSystem.CloseContextAreas();
                ContextVisible = show;
            }
            else
            {
                Data.Increment(Accelerate.PressedStop);
            }
        }

        private void ContextListClick(object sender, MouseButtonEventArgs e)
        {
            var contextData = Data as ContextMenuItemData;
            // SelectedIndex is -1 when nothing is selected; only ContextMenuItemData and its
            // subclasses can take the pick.
            if (contextData != null && contextList.SelectedIndex >= 0)
            {
                contextData.SelectListItem(contextList.SelectedIndex);
            }
            // With CanClose false the list stays open after a pick.
            if (CanClose)
            {
                ContextVisible = false;
            }
        }
    }
}

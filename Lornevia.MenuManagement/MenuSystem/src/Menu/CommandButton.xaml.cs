using System.Windows;
using System.Windows.Controls;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.MenuManagement.Menu
{
    /// <summary>
    /// A menu button that runs its item's command (a dialog item opens its dialog) and has no context.
    /// </summary>
    public partial class CommandButton : UserControl, IMenuItem
    {
        protected readonly IMenuSystem MenuSystem;
        protected readonly IMenuItemData Data;

        public CommandButton(IMenuSystem menuSystem, IMenuItemData data)
        {
            InitializeComponent();
            MenuSystem = menuSystem;
            Data = data;
            DataContext = data;
            CanClose = true;
        }

        public IMenuItemPanel OwnerPanel { get; set; }

        public bool ContextVisible
        {
            get { return false; }
            set { }
        }

        public bool CanClose { get; set; }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            MenuSystem.CloseContextAreas();
            Data.DoCommand();
        }
    }
}

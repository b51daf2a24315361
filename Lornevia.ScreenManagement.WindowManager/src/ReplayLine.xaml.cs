using System.Windows;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ScreenManagement.WindowManager
{
    /// <summary>
    /// The replay line below the echogram, shown while replaying; its Player shows the player control.
    /// </summary>
    public partial class ReplayLine
    {
        public ReplayLine()
        {
            InitializeComponent();
        }

        private IPlayerControlViewModel PlayerViewModel
        {
            get { return Player.DataContext as IPlayerControlViewModel; }
        }

        private void PlayClick(object sender, RoutedEventArgs e)
        {
            if (null != PlayerViewModel)
                PlayerViewModel.PlayState = PlayState.Playing;
        }

        private void PauseClick(object sender, RoutedEventArgs e)
        {
            if (null != PlayerViewModel)
                PlayerViewModel.PlayState = PlayState.Paused;
        }

        private void StopClick(object sender, RoutedEventArgs e)
        {
            if (null != PlayerViewModel)
                PlayerViewModel.PlayState = PlayState.Stopped;
        }

        /// <summary> Steps to the next speed, from Max back to Single </summary>
        private void SpeedClick(object sender, RoutedEventArgs e)
        {
            if (null != PlayerViewModel)
                PlayerViewModel.PlaySpeed = PlayerViewModel.PlaySpeed == PlaySpeed.Max ? PlaySpeed.Single : PlayerViewModel.PlaySpeed + 1;
        }
    }
}

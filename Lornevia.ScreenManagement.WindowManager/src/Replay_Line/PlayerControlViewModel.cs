/*
 * Holds the replay player's state, speed, mode and speed tooltip for binding, and raises
 * PropertyChanged when they are set. Changes to PlayState and PlaySpeed also go out through
 * OnPlayStateChanged and OnPlaySpeedChanged. Setting either one to its current value is ignored,
 * so no events fire. PlayerMode and SpeedTooltip always notify.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ScreenManagement.WindowManager.Replay_Line
{
    /// <summary>
    /// View model of the replay line's player (play, pause, stop and speed); MainFrame imports it.
    /// </summary>
    [Export(typeof(IPlayerControlViewModel))]
    public class PlayerControlViewModel : IPlayerControlViewModel, INotifyPropertyChanged
    {
        private PlayerMode _playerMode;
        private PlayState _playState;
        private PlaySpeed _playSpeed = PlaySpeed.X1;
        /// <summary>
        /// The tooltip starts as the name of the starting speed, so it matches PlaySpeed before any
        /// speed change.
        /// </summary>
        private string _speedTooltip = PlaySpeed.X1.ToString();

        public PlayerMode PlayerMode
        {
            get { return _playerMode; }
            set
            {
                _playerMode = value;
                OnPropertyChanged("PlayerMode");
            }
        }

        /// <summary> The play state; a change is told to OnPlayStateChanged </summary>
        public PlayState PlayState
        {
            get { return _playState; }
            set
            {
                // This early return keeps listeners from seeing repeated values; for example,
                // pressing Play while already playing raises nothing.
                if (_playState == value)
                    return;
                _playState = value;
                OnPropertyChanged("PlayState");
                OnPlayStateChanged?.Invoke(value);
            }
        }

        /// <summary> The play speed; a change sets the tooltip and is told to OnPlaySpeedChanged </summary>
        public PlaySpeed PlaySpeed
        {
            get { return _playSpeed; }
            set
            {
                if (_playSpeed == value)
                    return;
                _playSpeed = value;
                // The order is PropertyChanged for PlaySpeed, then the SpeedTooltip notification,
                // then OnPlaySpeedChanged.
                OnPropertyChanged("PlaySpeed");
                SpeedTooltip = value.ToString();
                OnPlaySpeedChanged?.Invoke(value);
            }
        }

        public string SpeedTooltip
        {
            get { return _speedTooltip; }
            set
            {
                _speedTooltip = value;
                OnPropertyChanged("SpeedTooltip");
            }
        }

        public event PlayStateEventHandler OnPlayStateChanged;

        public event PlaySpeedEventHandler OnPlaySpeedChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

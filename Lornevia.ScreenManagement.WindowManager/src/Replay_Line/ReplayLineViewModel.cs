/*
 * Connects a player control view model to the replay through two services, the operation control
 * and the replayer. AcquireServices subscribes this object to operation control info and hooks the
 * player's play-state and speed events, and ReleaseServices undoes both, so each acquire needs a
 * matching release. When the player's play state changes, it is sent to the operation control as
 * Running or Stopped. When the player's speed changes, it is stored in StateStorage and turned
 * into a replayer play mode. Play states reported by the operation control come back through
 * PlayStateChanged on the dispatcher. Start relies on AcquireServices having run, or the first
 * play-state sync is skipped.
 */
using System;
using System.Windows.Threading;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.CommonAndInterfaces.Utility;
using Lornevia.TopsideApiInterfaces.ApplicationManagement;

namespace Lornevia.ScreenManagement.WindowManager.Replay_Line
{
    /// <summary>
    /// View model of the replay line: joins the player to the replay. The player's play state goes
    /// to the operation control and its speed to the replayer's play mode; the operation control's
    /// play state comes back to the player.
    /// </summary>
    public class ReplayLineViewModel : IComponentRunControl, IOperationControlInfoSubscriber
    {
        private readonly IPlayerControlViewModel _player;
        /// <summary>
        /// PlayStateChanged routes every player update through this dispatcher instead of touching
        /// the player directly.
        /// </summary>
        private readonly Dispatcher _dispatcher;
        /// <summary>
        /// Both services are null before AcquireServices and after ReleaseServices, and every use
        /// checks for null, so a missing service turns that step into a no-op.
        /// </summary>
        private IOperationControl _operationControl;
        private IReplayer _replayer;

        public ReplayLineViewModel(IPlayerControlViewModel player, Dispatcher dispatcher)
        {
            _player = player;
            _dispatcher = dispatcher;
        }

        /// <summary> The replay dialog's state storage; the player's speed is kept there </summary>
        public IParamStg StateStorage { get; set; }

        /// <summary> Reads the player mode (WithIntervals, WithRealSpeed) of the ReplayLine section </summary>
        public bool LoadConfiguration(IHierarchicalParameterStg stg)
        {
            PlayerMode mode;
            // The player's current mode name is the default, so a missing key keeps the mode. A
            // value TryParse rejects, such as "Bogus", also leaves it unchanged, while
            // "WithRealSpeed" switches to that mode.
            if (Enum.TryParse(stg.GetValue("PlayerMode", _player.PlayerMode.ToString()), out mode))
                _player.PlayerMode = mode;
            // Returns true whether or not the stored value parsed.
            return true;
        }

        public bool AcquireServices(IServiceProvider integrator)
        {
            // The as-casts give null for an absent or mismatched service instead of throwing.
            _operationControl = integrator.GetService(typeof(IOperationControl)) as IOperationControl;
            _replayer = integrator.GetService(typeof(IReplayer)) as IReplayer;
            if (null != _operationControl)
                _operationControl.SubscribeOperationControlInfo(this);
            // The same two handlers are removed in ReleaseServices, and each extra AcquireServices
            // call adds another subscription.
            _player.OnPlayStateChanged += PlayerPlayStateChanged;
            _player.OnPlaySpeedChanged += PlayerPlaySpeedChanged;
            return true;
        }

        /// <summary> Gives the player the stored speed and the current play state </summary>
        public bool Start()
        {
            if (null != StateStorage)
                _player.PlaySpeed = (PlaySpeed)StateStorage.GetLongValue("PlaySpeed", (int)_player.PlaySpeed);
            if (null != _operationControl)
                PlayStateChanged(_operationControl.PlayState);
            return true;
        }

        public bool Stop()
        {
            return true;
        }

        public bool ReleaseServices()
        {
            // The events are unhooked before the services are dropped, so no handler runs against
            // half-released state.
            _player.OnPlayStateChanged -= PlayerPlayStateChanged;
            _player.OnPlaySpeedChanged -= PlayerPlaySpeedChanged;
            if (null != _operationControl)
                _operationControl.UnsubscribeOperationControlInfo(this);
            _operationControl = null;
            _replayer = null;
            return true;
        }

        private void PlayerPlayStateChanged(PlayState playState)
        {
            if (null != _operationControl)
                _operationControl.PlayState = playState == PlayState.Playing ? TopsidePlayState.Running : TopsidePlayState.Stopped;
        }

        private void PlayerPlaySpeedChanged(PlaySpeed playSpeed)
        {
            // The speed is stored even when no replayer is present, so the next Start restores it.
            if (null != StateStorage)
                StateStorage.SetLongValue("PlaySpeed", (int)playSpeed);
            if (null == _replayer)
                return;
            // Single maps to SingleStep and Max to MaxSpeed. Every speed in between falls to
            // NormalSpeed, so stepping from Single upward gives SingleStep, then NormalSpeed until
            // Max.
            switch (playSpeed)
            {
                case PlaySpeed.Single:
                    _replayer.SetPlayMode(ReplayerPlayMode.SingleStep);
                    break;
                case PlaySpeed.Max:
                    _replayer.SetPlayMode(ReplayerPlayMode.MaxSpeed);
                    break;
                default:
                    _replayer.SetPlayMode(ReplayerPlayMode.NormalSpeed);
                    break;
            }
        }

        #region IOperationControlInfoSubscriber

        /// <summary> A running replay plays the player; a stopped one pauses it unless it is stopped </summary>
        public void PlayStateChanged(TopsidePlayState playState)
        {
            _dispatcher.InvokeAsynchronouslyIfRequired(() =>
            {
                // If the player is already Paused or Stopped and a Stopped report arrives, it
                // keeps its state. A user's Stop is therefore not turned into Paused, and only a
                // playing player is paused.
                if (playState == TopsidePlayState.Running)
                    _player.PlayState = PlayState.Playing;
                else if (_player.PlayState == PlayState.Playing)
                    _player.PlayState = PlayState.Paused;
            });
        }

        /// <summary>
        /// The remaining subscriber notifications have no effect on the replay line.
        /// </summary>
        public void OperationModeChanged(TopsideOperationMode mode)
        {
        }

        public void PingModeChanged(TopsidePingMode pingMode)
        {
        }

        public void PingIntervalChanged(int interval)
        {
        }

        public void ReplayFileListChanged(string replayFileList)
        {
        }

        public void ReplayLoopFilesChanged(bool looping)
        {
        }

        public void SyncModeChanged(TopsideSyncMode syncMode)
        {
        }

        public void SyncPortChanged(string syncPort)
        {
        }

        public void SyncDelayChanged(int syncDelay)
        {
        }

        public void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo)
        {
        }

        #endregion
    }
}

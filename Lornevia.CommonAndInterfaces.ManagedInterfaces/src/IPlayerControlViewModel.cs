/*
 * View model for playback controls. It holds mode, play state, speed and a speed tooltip, with
 * separate events for play state and speed changes.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPlayerControlViewModel
    {
        PlayerMode PlayerMode { get; set; }

        PlayState PlayState { get; set; }

        PlaySpeed PlaySpeed { get; set; }

        String SpeedTooltip { get; set; }

        event PlayStateEventHandler OnPlayStateChanged;

        event PlaySpeedEventHandler OnPlaySpeedChanged;

    }
}

/*
 * Declares the internal contract for a replay controller, set up from a service provider with
 * Initialize and shut down with Terminate. It exposes the file list, current replay file, offset
 * and interval, accepts start, offset, ping mode and play mode requests, and reports changes
 * through typed events. ValueChangedDelegate is a one-argument callback whose type parameter is
 * contravariant.
 */
using System;
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.ScreenManagement.WindowManager.Replay_Line
{
    public delegate void ValueChangedDelegate<in T>(T t);
    internal interface IReplayControllerInternal
    {
        bool Initialize(IServiceProvider serviceProvider);
        bool Terminate();

        string FileList { get; } // input argument
        string ReplayFile { get; }
        int FileOffset { get;}
        int Interval { get; set; }
        
        
        void SetFileOffset(int offset);
        void Start(bool play, string replayFiles);
        bool Stopped { get; set; }

        void SetPingMode(TopsidePingMode pingMode);
        TopsidePingMode PingMode { get; }
        void SetReplayerPlayingMode(ReplayerPlayMode playingMode);
        
        // Events going to external clients
        event ValueChangedDelegate<string> ReplayFileListChanged;
        event ValueChangedDelegate<string> ReplayFileChanged;
        event ValueChangedDelegate<string> ReplayStateChanged;
        event ValueChangedDelegate<int> PingIntervalChanged;
        event ValueChangedDelegate<TopsideOperationMode> OperationModeChanged;
        event ValueChangedDelegate<ReplayerPlayMode> PlayModeChanged;
        event ValueChangedDelegate<TopsidePingMode> PingModeChanged;
        /// <summary>
        /// Unlike the other events, this one uses System.Action carrying a reason and a string
        /// instead of ValueChangedDelegate.
        /// </summary>
        event System.Action<ReasonToForceInactiveMode, string> OperationModeForcedToInactive;
        void NotifyActiveSourceChanged(string serverApplication);
    }
}

// Stand-in for the native sonar core's operation control (a host), which the server's operation control services
// (048) locate as IOperationControl: the operation mode, play state, ping mode and interval, replay file list, root
// folder and looping, and synchronisation settings. It keeps each setting and tells its subscribers of every change;
// pinging, replaying the files and synchronising are the core's and do not happen here. Configuration:
//   <OperationControl Type="SonarCoreStandIns.dll;Lornevia.SonarCoreStandIns.OperationControl" StartOrder="50"/>
using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;

namespace Lornevia.SonarCoreStandIns
{
    /// <summary>
    /// The operation settings; a change is passed to every subscriber.
    /// </summary>
    public class OperationControl : CoreComponent, IOperationControl
    {
        private readonly List<IOperationControlInfoSubscriber> subscribers = new List<IOperationControlInfoSubscriber>();
        private TopsideOperationMode operationMode = TopsideOperationMode.Inactive;
        private TopsidePlayState playState;
        private TopsidePingMode pingMode;
        private int pingInterval = 1000;
        private string replayFileList;
        private string replayFilesRootFolder = string.Empty;
        private bool replayLoopFiles;
        private TopsideSyncMode syncMode;
        private string syncPort = string.Empty;
        private int syncDelay;

        public TopsideOperationMode OperationMode
        {
            get { return operationMode; }
            set { operationMode = value; Tell(s => s.OperationModeChanged(value)); }
        }

        public TopsidePlayState PlayState
        {
            get { return playState; }
            set { playState = value; Tell(s => s.PlayStateChanged(value)); }
        }

        public TopsidePingMode PingMode
        {
            get { return pingMode; }
            set { pingMode = value; Tell(s => s.PingModeChanged(value)); }
        }

        public int PingInterval
        {
            get { return pingInterval; }
            set { pingInterval = value; Tell(s => s.PingIntervalChanged(value)); }
        }

        public string ReplayFileList
        {
            get { return replayFileList; }
            set { replayFileList = value; Tell(s => s.ReplayFileListChanged(value)); }
        }

        /// <summary>
        /// Empty: the replay dialog then browses the files with the standard file dialog.
        /// </summary>
        public string ReplayFilesRootFolder
        {
            get { return replayFilesRootFolder; }
            set { replayFilesRootFolder = value; }
        }

        public bool ReplayLoopFiles
        {
            get { return replayLoopFiles; }
            set { replayLoopFiles = value; Tell(s => s.ReplayLoopFilesChanged(value)); }
        }

        public TopsideSyncMode SyncMode
        {
            get { return syncMode; }
            set { syncMode = value; Tell(s => s.SyncModeChanged(value)); }
        }

        public string SyncPort
        {
            get { return syncPort; }
            set { syncPort = value; Tell(s => s.SyncPortChanged(value)); }
        }

        public int SyncDelay
        {
            get { return syncDelay; }
            set { syncDelay = value; Tell(s => s.SyncDelayChanged(value)); }
        }

        public void SubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber)
        {
            Subscribe(subscribers, subscriber);
        }

        public void UnsubscribeOperationControlInfo(IOperationControlInfoSubscriber subscriber)
        {
            Unsubscribe(subscribers, subscriber);
        }

        private void Tell(Action<IOperationControlInfoSubscriber> change)
        {
            foreach (IOperationControlInfoSubscriber subscriber in Clients(subscribers))
            {
                change(subscriber);
            }
        }
    }
}

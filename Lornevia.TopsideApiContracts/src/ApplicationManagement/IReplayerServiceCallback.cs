using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// Callback with the replayer state.
    /// </summary>
    public interface IReplayerServiceCallback
    {
        /// <summary>
        /// The replay files have changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ReplayFilesChanged(string files);

        /// <summary>
        /// The looping mode has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void LoopingModeChanged(bool isLooping);

        /// <summary>
        /// The play mode has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PlayModeChanged(ReplayerPlayMode mode);

        /// <summary>
        /// The current replay file has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void CurrentFileChanged(string file);

        /// <summary>
        /// The replay progress.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ReplayProgress(ReplayProgressInfo progressInfo);
    }
}

using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// Callback of the operation control service.
    /// </summary>
    public interface IOperationControlServiceCallback
    {
        /// <summary>
        /// The operation mode has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OperationModeChanged(TopsideOperationMode mode);

        /// <summary>
        /// The play state has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PlayStateChanged(TopsidePlayState playState);

        /// <summary>
        /// The ping mode has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PingModeChanged(TopsidePingMode pingMode);

        /// <summary>
        /// The ping interval has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void PingIntervalChanged(int interval);

        /// <summary>
        /// The replay file list has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ReplayFileListChanged(string replayFileList);

        /// <summary>
        /// The replay looping has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void ReplayLoopFilesChanged(bool looping);

        /// <summary>
        /// The synchronisation mode has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SyncModeChanged(TopsideSyncMode syncMode);

        /// <summary>
        /// The synchronisation port has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SyncPortChanged(string syncPort);

        /// <summary>
        /// The synchronisation delay has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void SyncDelayChanged(int syncDelay);

        /// <summary>
        /// The operation mode was forced to inactive.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyOperationModeForcedToInactive(ReasonToForceInactiveMode reason, string additionalInfo);
    }
}

using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.TopsideApiContracts.ApplicationManagement
{
    /// <summary>
    /// The operation control of the server: operation mode, play state, ping mode and interval, replay files and synchronisation.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.ApplicationManagement", CallbackContract = typeof(IOperationControlServiceCallback), SessionMode = SessionMode.Required)]
    public interface IOperationControlService
    {
        /// <summary>
        /// The operation mode.
        /// </summary>
        TopsideOperationMode OperationMode { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The play state.
        /// </summary>
        TopsidePlayState PlayState { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The ping mode.
        /// </summary>
        TopsidePingMode PingMode { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The ping interval.
        /// </summary>
        int PingInterval { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The replay file list.
        /// </summary>
        string ReplayFileList { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The root folder of the replay files.
        /// </summary>
        string ReplayFilesRootFolder { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// Whether the replay files are played in a loop.
        /// </summary>
        bool ReplayLoopFiles { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The synchronisation mode.
        /// </summary>
        TopsideSyncMode SyncMode { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The synchronisation port.
        /// </summary>
        string SyncPort { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// The synchronisation delay.
        /// </summary>
        int SyncDelay { [OperationContract] get; [OperationContract] set; }

        /// <summary>
        /// Subscribes to the operation control info.
        /// </summary>
        [OperationContract]
        void SubscribeOperationControlInfo();

        /// <summary>
        /// Ends the subscription to the operation control info.
        /// </summary>
        [OperationContract]
        void UnsubscribeOperationControlInfo();
    }
}

using System;
using System.ServiceModel;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Environment;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.NavigationAndMotion;

namespace Lornevia.TopsideApiContracts.OwnShip
{
    /// <summary>
    /// Subscriptions to the own ship navigation and motion data and its track line history.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.OwnShip", CallbackContract = typeof(INavigationAndMotionServiceCallback))]
    public interface INavigationAndMotionService
    {
        /// <summary>
        /// Subscribes to motion data.
        /// </summary>
        [OperationContract]
        void SubscribeToMotionData(uint updateFrequencyMs = 0);

        /// <summary>
        /// Subscribes to navigation data.
        /// </summary>
        [OperationContract]
        void SubscribeToNavigationData(uint updateFrequencyMs = 0);

        /// <summary>
        /// Ends every subscription of this client.
        /// </summary>
        [OperationContract]
        void UnsubscribeAll();

        /// <summary>
        /// The navigation data history.
        /// </summary>
        [OperationContract]
        HistoryPoint[] GetNavigationDataHistory(uint minimumStepMs = 0, uint maximumHistoryDurationSec = 0);

        /// <summary>
        /// Clears the navigation data history.
        /// </summary>
        [OperationContract]
        void ClearNavigationDataHistory();

        /// <summary>
        /// The visible length of the track line history in minutes.
        /// </summary>
        int VisibleTrackLineHistoryLengthInMinutes { [OperationContract] get; [OperationContract] set; }
    }
}

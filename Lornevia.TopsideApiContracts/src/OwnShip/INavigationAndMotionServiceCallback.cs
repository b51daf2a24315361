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
    /// Callback of the navigation and motion service.
    /// </summary>
    public interface INavigationAndMotionServiceCallback
    {
        /// <summary>
        /// New motion data.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyMotionData(MotionDataWithTimeStamp motionDataWithTimeStamp);

        /// <summary>
        /// New navigation data.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyNavigationData(NavigationDataWithTimeStamp navigationDataWithTimeStamp);

        /// <summary>
        /// New draft sensor data.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyDraftSensorDataWithTimeStamp(DraftSensorDataWithTimeStamp draftSensorDataWithTimeStamp);

        /// <summary>
        /// New bottom depth data.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NotifyBottomDepthDataWithTimeStamp(BottomDepthDataWithTimeStamp bottomDepthDataWithTimeStamp);

        /// <summary>
        /// A point was added to the navigation data history.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NavigationDataHistoryElementAdded(HistoryPoint historyPoint);

        /// <summary>
        /// The navigation data history was cleared.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void NavigationDataHistoryCleared();

        /// <summary>
        /// The visible track line history length has changed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void VisibleTrackLineHistoryLengthInMinutesChanged(int historyLengthInMinutes);
    }
}

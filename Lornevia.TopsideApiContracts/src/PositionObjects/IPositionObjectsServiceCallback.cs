using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.TopsideApiContracts.PositionObjects
{
    /// <summary>
    /// Callbackfunctions from the service to the users of the service.
    /// </summary>
    public interface IPositionObjectsServiceCallback
    {
        /// <summary>
        /// Updates the client when some or all position objects has been updated.
        /// </summary>
        /// <param name="positionObjects">The updated ones</param>
        [OperationContract( IsOneWay = true )]
        void NotifyPositionObjectsUpdated( GeneralPositionObject[] positionObjects );

        /// <summary>
        /// Tells the client which position objects were removed, by unique id. Only clients that
        /// called SubscribeToPositionObjectRemoval get this. Drop each listed id from local state;
        /// the objects themselves are not sent again.
        /// </summary>
        [OperationContract( IsOneWay = true )]
        void NotifyPositionObjectsRemoved( uint[] removedIds );

        /// <summary>
        /// Sends an update for the alarm objects to the registered clients.
        /// </summary>
        /// <param name="geographicalPosition">The updated alarm positions.</param>
        [OperationContract( IsOneWay = true )]
        void NotifyAlarmObjectsUpdated( GeographicalPosition[] geographicalPosition );
    }
}

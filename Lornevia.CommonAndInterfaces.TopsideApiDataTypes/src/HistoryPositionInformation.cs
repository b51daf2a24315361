using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes
{
    /// <summary>
    /// Class that holds information about the history position object
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PositionObjects")]
    public struct HistoryPositionInformation
    {
        /// <summary>
        /// A default instance reads as false and 0, because struct fields start zeroed.
        /// </summary>
        [DataMember]
        public Boolean PositionAddedToHistory;
        [DataMember]
        public UInt32 PointsRemovedFromHistory;
    }
}

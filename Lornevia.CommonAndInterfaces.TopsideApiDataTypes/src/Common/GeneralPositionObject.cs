/*
 * Carries one position object to clients as a WCF data contract under the PositionObjects
 * namespace: its identifiers, geographic position, motion, track and alarm state, texts and point
 * arrays. It has no behaviour, and every member is a public field marked DataMember.
 */
using System;
using System.Runtime.Serialization;

namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common
{
    /// <summary>
    /// A position object as it is sent to clients: marker, track or area with its position,
    /// motion, alarm and history.
    /// </summary>
    [DataContract(Namespace = "http://Lornevia.TopsideApiContracts.PositionObjects")]
    public class GeneralPositionObject
    {
        /// <summary>
        /// No DataMember sets Name or Order, so each field travels under its own field name and the
        /// serializer writes the fields in alphabetical order; renaming a field breaks clients
        /// built on the contract.
        /// </summary>
        [DataMember]
        public PositionObjectType Type;
        [DataMember]
        public UInt32 ReusableIdentifier;
        [DataMember]
        public UInt32 UniqueIdentifier;
        [DataMember]
        public UInt32 ExternalIdentifier;
        [DataMember]
        public Double LatitudeRad;
        [DataMember]
        public Double LongitudeRad;
        /// <summary>
        /// Only latitude and longitude are Double; depth, range, bearing, speed, course and sink
        /// rate are float, and changing any of these types changes the contract.
        /// </summary>
        [DataMember]
        public float AbsoluteDepth;
        [DataMember]
        public float Range;
        [DataMember]
        public float BearingRad;
        [DataMember]
        public float Speed;
        [DataMember]
        public float CourseRad;
        [DataMember]
        public float SinkRate;
        [DataMember]
        public Boolean Priority;
        [DataMember]
        public UInt64 Time;
        [DataMember]
        public Boolean IsManual;
        [DataMember]
        public PositionObjectTrackState TrackState;
        [DataMember]
        public AlarmState AlarmState;
        [DataMember]
        public Boolean AlarmSound;
        [DataMember]
        public String Name;
        [DataMember]
        public String Comments;
        [DataMember]
        public CornerPoint[] CornerPoints;
        [DataMember]
        public HistoryPoint[] HistoryPoints;
        [DataMember]
        public HistoryPositionInformation HistoryPositionInformation;
    }
}

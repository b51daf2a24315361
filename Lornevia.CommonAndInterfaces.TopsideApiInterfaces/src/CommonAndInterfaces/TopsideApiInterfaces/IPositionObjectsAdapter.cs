namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;

    /// <summary> Interface definition for Position Object Adapter </summary>
    public interface IPositionObjectsAdapter : IPositionObjectsManager
    {
        /// <summary> Event holding information about highlight request </summary>
        event HighlightPositionObjectEventHandler OnHighlightPositionObject;
        /// <summary> Event holding information about de highlight request </summary>
        event DeHighlightPositionObjectEventHandler OnDeHighlightPositionObject;     
        /// <summary> Event holding information about manual track request </summary>
        event ManualTrackEventHandler OnManualTrack;     
        /// <summary> Event holding information about remove manual track request </summary>
        event RemoveManualTrackEventHandler OnRemoveManualTrack;
        /// <summary> Fire the position object event </summary>
        /// <param name="positionObjectDataEventArgs"> position object </param>
        void FireOnPositionObjectData(IPositionObject positionObjectDataEventArgs);
        /// <summary> Fire the remove position object event </summary>
        /// <param name="removePositionObjectDataEventArgs"> remove position object arguments </param>
        void FireOnRemovePositionObjectData(UInt32[] removePositionObjectDataEventArgs);          
        /// <summary> Fire highlight position object event </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="uniqueId"> identifier of object with highlight request </param>
        void FireOnHighlightPositionObject(object sender, uint uniqueId);      
        /// <summary> Fire de highlight position object event </summary>
        /// <param name="sender"> event sender </param>
        /// <param name="uniqueId"> identifier of object with de highlight request </param>
        void FireOnDeHighlightPositionObject(Object sender, uint uniqueId);  
        /// <summary> Fire event for manual track request </summary>
        /// <param name="speedInMs"> speed </param>
        /// <param name="headingInRad"> heading </param>
        void FireOnManualTrack(double speedInMs, double headingInRad);
        /// <summary> Fire event for remove manual track request </summary>
        void FireOnRemoveManualTrack();
    }
}

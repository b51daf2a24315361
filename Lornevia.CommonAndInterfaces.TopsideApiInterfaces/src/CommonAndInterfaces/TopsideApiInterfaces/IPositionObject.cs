using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.Common;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary> Interface definition for objects used by the Position Objects Manager </summary>
    public interface IPositionObject
    {
        /// <summary> Gets or sets type of position object </summary>
        PositionObjectType? Type { get; set; }
        /// <summary> Gets or sets identifier that may be reused in the scope of course of action </summary>
        uint? ReusableIdentifier { get; set; }
        /// <summary> Gets or sets identifier that may NOT be reused in the scope of course of action </summary>
        uint? UniqueIdentifier { get; set; }
        /// <summary> Gets or sets generic id from external sensor </summary>
        uint? ExternalIdentifier { get; set; }
        /// <summary> Set the position and depth and time data </summary>
        /// <param name="latitudeRad"> position latitude measured in radians </param>
        /// <param name="longitudeRad"> position longitude measured in radians </param>
        /// <param name="depth"> positive nullable doube from water surface in meters </param>
        /// <param name="time"> UTC nullable time in milliseconds </param>
        void SetPositionData(double latitudeRad, double longitudeRad, double? depth, ulong? time);
        /// <summary> Gets or sets nullable positive value representing latitude </summary>
        double? LatitudeRad { get; set; }
        /// <summary> Gets or sets nullable positive value representing longitude </summary>
        double? LongitudeRad { get; set; }
        /// <summary> Gets or sets nullable positive tageted depth from water surface </summary>
        double? AbsoluteDepth { get; set; }
        /// <summary> Gets or sets nullable postive value representing range </summary>
        double? Range { get; set; }
        /// <summary> Gets or sets nullable bearing relative ship in radians </summary>
        double? BearingRad { get; set; }
        /// <summary> Gets or sets nullable positive value representing manual track speed </summary>
        double? Speed { get; set; }
        /// <summary> Gets or sets nullable positive value representing manual track course </summary>
        double? CourseRad { get; set; }
        /// <summary> Gets or sets nullabe positive value representing speed of target's dept change </summary>
        double? SinkRate { get; set; }
        /// <summary> Gets or sets comments </summary>
        string Comments { get; set; }
        /// <summary> Gets or sets a flag indicating that object is highlighted </summary>
        bool? IsObjectHighlighted { get; set; }
        /// <summary> Gets or sets a flag indicating that the positon object has priority </summary>
        bool? Priority { get; set; }
        /// <summary> Gets or sets nullable enumerator representing alarm state </summary>
        AlarmState? AlarmState { get; set; }
        /// <summary> Gets or sets a flag representing the audio alarm has been setting </summary>
        bool? AlarmSound { get; set; }
        /// <summary> Gets or sets time in milliseconds </summary>
        ulong? Time { get; set; }
        /// <summary> Gets or sets list of history points </summary>
        IList<HistoryPoint> HistoryPoints { get; set; }        
        /// <summary> Gets or sets list of corner points </summary>
        IList<CornerPoint> CornerPoints { get; set; }
        /// <summary> Gets or sets history position infomration </summary>
        HistoryPositionInformation HistoryPositionInformation { get; set; }      
        /// <summary> Gets or sets position object name </summary>
        string Name { get; set; }
        /// <summary> Gets or sets position object track state </summary>
        PositionObjectTrackState? TrackState { get; set; }
        /// <summary> Gets or sets a flag repreenting manual or automatic </summary>
        bool? IsManual { get; set; }
    }    
}

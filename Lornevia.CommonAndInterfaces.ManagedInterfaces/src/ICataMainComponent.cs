/*
 * A COM interface for creating, moving and deleting tracks by latitude, longitude and depth, plus
 * a range alarm limit and an alarm enable switch. A track is started by fan name but moved and
 * deleted by its numeric id.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("2E334F15-9AB3-4EEF-9D8A-234C63118F0A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    public interface ICataMainComponent
    {
        void InitiateTrack(String fan, Double latitudeDeg, Double longitudeDeg, Double depth);

        void MoveTrack(UInt32 trackID, Double latitudeDeg, Double longitudeDeg, Double depth);

        void DeleteTrack(UInt32 trackID);

        Double RangeAlarmLimit { get; set; }

        Boolean AlarmIsEnabled { get; set; }
    }

}

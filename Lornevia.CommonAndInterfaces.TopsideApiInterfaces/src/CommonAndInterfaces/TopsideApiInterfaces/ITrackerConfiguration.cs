/*
 * Exposes tracker settings and object alarm settings over COM as whole structs, each with its own
 * subscribe and unsubscribe pair for change notices.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    [ComVisible (true), Guid ("57D73D94-7160-4E0D-A5F7-69AD2BDFF126"), InterfaceType (ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITrackerConfiguration
    {
        TrackerSettingsStruct TrackerSettings { get ;set; }
        bool SubscribeTrackerSettingsChanges(ITrackerSettingsServiceClient theSubscriber);
        bool UnsubscribeTrackerSettingsChanges(ITrackerSettingsServiceClient theSubscriber);
        /// <summary>
        /// The setting is a struct, so the getter hands back a copy. To change one field, read it,
        /// edit the copy and assign it back.
        /// </summary>
        ObjectAlarmSettingsStruct ObjectAlarmSettings { get ;set; }
        bool SubscribeObjectAlarmSettingsChanges(IObjectAlarmSettingsServiceClient theSubscriber);
        bool UnsubscribeObjectAlarmSettingsChanges(IObjectAlarmSettingsServiceClient theSubscriber);
    }
}

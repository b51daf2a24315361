namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Events an IStatusMessageLogger event client registers for. AddEventClient reads its mask as
    /// MessageType bits: the new-message event is that of the operational alarms
    /// (MessageType.OperationalAlarm), the messages the bottom alarm client raises and follows.
    /// </summary>
    public enum EnStatusMessageEventId
    {
        STATUS_MESSAGE_EVENT_ID_NEW_MESSAGE = 0x08,
    }
}

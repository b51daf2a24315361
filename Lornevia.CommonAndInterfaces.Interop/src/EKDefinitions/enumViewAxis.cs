namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// AxisNone is 0. The rest are implicit ordinals, so their order matters.
    /// </summary>
    public enum enumViewAxis
    {
        AxisNone,
        AxisAuto,
        AxisPing,
        AxisDistance,
        AxisTime,
        AxisPingCompress,
        AxisSurfaceChannel,
        AxisBottomChannel,
        AxisAdvanceSpeed,
        // The calculation manager's and its interval form's names.
        axisPingNumber = AxisPing,
        axisVesselDistance = AxisDistance,
        axisTime = AxisTime,
        axisGridChannel1 = AxisSurfaceChannel,
        axisGridChannel2 = AxisBottomChannel,
        PING_NUMBER = AxisPing,
        DISTANCE = AxisDistance,
        TIME = AxisTime,
        // The integration control's names (041): the share of the screen, pings or time.
        Screen = AxisNone,
        PingNumber = AxisPing,
        TimeAxis = AxisTime,
        // 041's calculation interval view model's names.
        VIEW_NONE = AxisNone,
        VIEW_VERTICAL_PING = AxisPing,
        VIEW_VERTICAL_DISTANCE = AxisDistance,
        VIEW_VERTICAL_TIME = AxisTime,
        // The echogram's (063) names of its horizontal axis modes: pings one per pixel column
        // moved by the advance speed, pings of a given span, distance and time.
        VAXIS_NONE = AxisNone,
        VAXIS_PING = AxisPing,
        VAXIS_PING2 = AxisPing,
        VAXIS_DISTANCE = AxisDistance,
        VAXIS_TIME = AxisTime,
        VAXIS_PING_TOTAL = AxisPingCompress,
        VAXIS_PING_VIEW_SIZE = AxisAdvanceSpeed,
        ViewAxisDistance = AxisDistance,
        ViewAxisTime = AxisTime,
        ViewAxisPingInterval = AxisPingCompress,
        MEMVIEW_AXIS_DISTANCE = AxisDistance,
        MEMVIEW_AXIS_DATETIME = AxisTime,
        MEMVIEW_AXIS_NAUT_MILES = AxisPingCompress,
        MEMVIEW_AXIS_TIME = AxisAdvanceSpeed,
        // The interpretation control's (051) names of the ping axes: the ping index and the ping count.
        PING_INDEX = AxisPing,
        ABSOLUTE_PING_NUMBER = AxisPingCompress,
        // The interpretation form's (051) names of the same axes.
        enumEVAxisPingTime = TIME,
        enumEVAxisPingIndex = PING_INDEX,
        enumEVAxisPingNumber = ABSOLUTE_PING_NUMBER,
        enumEVAxisDistance = DISTANCE,
    }
}

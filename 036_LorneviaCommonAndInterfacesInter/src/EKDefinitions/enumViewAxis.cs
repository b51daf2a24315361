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
    }
}

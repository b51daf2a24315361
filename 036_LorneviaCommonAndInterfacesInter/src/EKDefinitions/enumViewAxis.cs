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
    }
}

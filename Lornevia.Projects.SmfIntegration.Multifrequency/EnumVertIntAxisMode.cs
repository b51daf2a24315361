namespace Lornevia.Projects.SmfIntegration.Multifrequency
{
    /// <summary>
    /// The integration control's axis (WindowManager/ModeControl/IntegrationControl): the share of
    /// the visible echogram, a number of pings or a time. The values are those of enumViewAxis
    /// (Screen, PingNumber, TimeAxis), which the integration control client reads them as.
    /// </summary>
    public enum EnumVertIntAxisMode
    {
        OneO1O1OneMeterBelowTheTransducer = 0,
        NumberOfPings = 2,
        Time = 4,
    }
}

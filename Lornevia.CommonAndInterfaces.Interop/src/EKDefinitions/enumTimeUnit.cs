namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Hour is 0, then minute and second.
    /// </summary>
    public enum enumTimeUnit
    {
        TimeHour,
        TimeMinute,
        TimeSecond,
        // The calculation interval form's names: the positions of its unit list, whose scale
        // factors are those of hours, minutes and seconds.
        MinuteUnit = TimeHour,
        SecondUnit = TimeMinute,
        MilisecondsUnit = TimeSecond,
    }
}

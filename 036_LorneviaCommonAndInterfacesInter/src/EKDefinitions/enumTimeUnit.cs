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
    }
}

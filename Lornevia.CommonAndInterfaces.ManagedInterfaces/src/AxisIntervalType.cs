namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Interval axes of the calculation manager (ICalculationManager2.IntervalAxis) beyond the
    /// ping, distance and time axes.
    /// </summary>
    public enum AxisIntervalType
    {
        /// <summary>
        /// The interval is the echogram's view: the calculation manager opens no intervals.
        /// </summary>
        ViewSize = 8,
    }
}

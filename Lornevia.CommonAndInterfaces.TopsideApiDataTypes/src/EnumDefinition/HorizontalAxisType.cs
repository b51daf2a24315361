namespace Lornevia.CommonAndInterfaces.TopsideApiDataTypes.EnumDefinition
{
    /// <summary>
    /// Horizontal axis modes of an echogram; the history mode moves the pings by the advance
    /// speed (enumViewAxis.AxisAdvanceSpeed).
    /// </summary>
    public enum HorizontalAxisType
    {
        HistoryTime = 8
    }
}

namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// A logged message with its identifier (e.g. "AAA1"), its time and date as text and its
    /// acknowledged state (greater than 0 once acknowledged).
    /// </summary>
    public interface IStatusMessage3 : IStatusMessage
    {
        new string Source { get; set; }
        new string MessageText { get; set; }
        new int Type { get; set; }
        string MsgIdentifier { get; set; }
        string Time { get; }
        string Date { get; }
        int Acked { get; }
    }
}

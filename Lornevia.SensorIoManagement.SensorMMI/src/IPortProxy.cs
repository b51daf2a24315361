namespace Lornevia.SensorIoManagement.SensorMMI
{
    /// <summary>
    /// One port row of the port overview: its name, display name and the outputs sent on it.
    /// </summary>
    public interface IPortProxy
    {
        string PortName { get; }
        string TranslatedName { get; }

        /// <summary>
        /// The names of the outputs on the port, comma separated; "-" when there are none.
        /// </summary>
        string Outputs { get; set; }
    }
}

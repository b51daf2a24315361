namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// The transceiver repositories of the BITE display.
    /// </summary>
    public interface IBiteDisplayRepository
    {
        /// <summary>
        /// The transceiver repository of a transceiver name.
        /// </summary>
        ITransceiverRepository GetTransceiverRepository(string name);

        /// <summary>
        /// The status of a transceiver has changed.
        /// </summary>
        event EventHandler<StatusIntArgs> TransceiverStatusChangedEvent;
    }
}

using System.Collections;
using Lornevia.TopsideApiDataTypes.OnOff;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The messages of a transceiver unit, keyed by id, with one selected message.
    /// </summary>
    public interface ITruMessages
    {
        /// <summary>
        /// Adds a message given as "id,sub,text".
        /// </summary>
        void Add(string message, TruState stateOfTru);

        /// <summary>
        /// Selects the message with the id of the given "id,sub[,text]"; true if the selection changed.
        /// </summary>
        bool Select(string message);

        int NumberOfMessages { get; }

        TruMessage SelectedMessage { get; }

        ICollection Values { get; }
    }
}

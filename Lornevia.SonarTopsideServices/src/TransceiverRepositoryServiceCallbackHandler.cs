using Lornevia.CommonAndInterfaces.TopsideApiInterfaces;
using Lornevia.TopsideApiContracts.BITE;

namespace Lornevia.SonarTopsideServices
{
    /// <summary>
    /// Holds one client's callback of the transceiver repository service and the repository that
    /// client's transceiver page shows; passes the page activations on to the client.
    /// </summary>
    internal class TransceiverRepositoryServiceCallbackHandler
    {
        private ITransceiverServiceClient _callback;

        internal TransceiverRepositoryServiceCallbackHandler(ITransceiverServiceClient callback)
        {
            _callback = callback;
        }

        internal ITransceiverRepository TransceiverRepository { get; set; }

        internal void TransceiverPageActivated(string name)
        {
            _callback.TransceiverPageActivated(name);
        }

        internal void TransceiverPageDeactivated(string name)
        {
            _callback.TransceiverPageDeactivated(name);
        }

        internal void Terminate()
        {
            TransceiverRepository = null;
            _callback = null;
        }
    }
}

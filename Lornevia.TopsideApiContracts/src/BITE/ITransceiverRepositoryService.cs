using System;
using System.ServiceModel;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

namespace Lornevia.TopsideApiContracts.BITE
{
    /// <summary>
    /// BITE of one transceiver: its disabled boards, modules and elements, element status and test configuration.
    /// </summary>
    [ServiceContract(Namespace = "http://Lornevia.TopsideApiContracts.BITE", CallbackContract = typeof(ITransceiverServiceClient), SessionMode = SessionMode.Required)]
    public interface ITransceiverRepositoryService
    {
        /// <summary>
        /// The transceiver page of a transceiver was activated.
        /// </summary>
        [OperationContract]
        void TransceiverPageActivated(string name);

        /// <summary>
        /// The transceiver page of a transceiver was deactivated.
        /// </summary>
        [OperationContract]
        void TransceiverPagedeactivated(string name);

        /// <summary>
        /// The full name of the transceiver.
        /// </summary>
        [OperationContract]
        string GetFullName();

        /// <summary>
        /// The disabled boards.
        /// </summary>
        [OperationContract]
        int[] GetDisabledBoards();

        /// <summary>
        /// The disabled modules of a board.
        /// </summary>
        [OperationContract]
        int[] GetDisabledModules(int boardNo);

        /// <summary>
        /// The disabled elements.
        /// </summary>
        [OperationContract]
        int[] GetDisabledElements();

        /// <summary>
        /// Disables or enables an element.
        /// </summary>
        [OperationContract]
        void DisableElement(int p1, bool p2, bool p3);

        /// <summary>
        /// Disables or enables a board.
        /// </summary>
        [OperationContract]
        void DisableBoard(int boardNo, bool isChecked);

        /// <summary>
        /// Disables or enables a module.
        /// </summary>
        [OperationContract]
        void DisableModule(int p1, int p2, bool p3);

        /// <summary>
        /// Switches elements.
        /// </summary>
        [OperationContract]
        void SwitchElements(int enableNo, int disableNo, bool p3);

        /// <summary>
        /// Polls the subscriptions.
        /// </summary>
        [OperationContract]
        void PollSubscriptions();

        /// <summary>
        /// The master transmitter.
        /// </summary>
        [OperationContract]
        int GetMasterTransmitterer();

        /// <summary>
        /// The master receiver.
        /// </summary>
        [OperationContract]
        int GetMasterReceiverer();

        /// <summary>
        /// The receive element status.
        /// </summary>
        [OperationContract]
        short[] GetElementStatusRx(out ulong testTime);

        /// <summary>
        /// Sets the receive element status.
        /// </summary>
        [OperationContract]
        void SetElementStatusRx(ulong testTime, short[] testResult);

        /// <summary>
        /// The transmit element status.
        /// </summary>
        [OperationContract]
        short[] GetElementStatusTx(out ulong testTime);

        /// <summary>
        /// Sets the transmit element status.
        /// </summary>
        [OperationContract]
        void SetElementStatusTx(ulong testTime, short[] testResult);

        /// <summary>
        /// The BITE test configuration.
        /// </summary>
        [OperationContract]
        BiteTestConfiguration GetBiteTestConfiguration();

        /// <summary>
        /// Sets the BITE test configuration.
        /// </summary>
        [OperationContract]
        void SetBiteTestConfiguration(BiteTestConfiguration testConfiguration);

        /// <summary>
        /// Sets the signal generator.
        /// </summary>
        [OperationContract]
        void SetSignalGenerator(int setting);

        /// <summary>
        /// The debug level.
        /// </summary>
        [OperationContract]
        int GetDebugLevel();
    }
}

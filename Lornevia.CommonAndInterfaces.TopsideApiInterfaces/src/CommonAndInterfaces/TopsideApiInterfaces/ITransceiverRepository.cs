namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    using System;
    using Lornevia.CommonAndInterfaces.TopsideApiDataTypes;

    /// <summary>
    /// Transceiver interface
    /// </summary>
    public interface ITransceiverRepository
    {
        /// <summary>
        /// Disable or enable an element.
        /// </summary>
        void DisableElement(Int32 boardNo, Boolean disable, bool maintainOldConfiguration);

        /// <summary>
        /// Get a string containing the names of all the WBTs.
        /// </summary>
        /// <returns>A string containing the names of all the WBTs currently initialized.
        ///It shall be noted that one WBT may have several names
        ///if Sync in or Sync out is active.</returns>
        String GetFullName();

        /// <summary>
        /// Board numbers here share one numbering with the boardNo taken by DisableBoard and
        /// GetDisabledModules.
        /// </summary>
        int[] GetDisabledBoards();

        int[] GetDisabledModules(int boardNo);

        int[] GetDisabledElements();

        /// <summary>
        /// The isChecked value decides whether the board is disabled or re-enabled. Compare with
        /// DisableElement, which also takes a flag to keep the old configuration.
        /// </summary>
        void DisableBoard(int boardNo, bool isChecked);

        void DisableModule(int p1, int p2, bool p3);

        /// <summary>
        /// Switches one element on and another off in a single call, so the active element count
        /// stays the same. The third flag plays the same role as the maintain-configuration flag
        /// elsewhere.
        /// </summary>
        void SwitchElements(int enableNo, int disableNo, bool p3);

        /// <summary>
        /// Switches the status subscriptions on or off. The status change events below are driven
        /// by these subscriptions.
        /// </summary>
        void ActivateSubscriptions(bool activate);

        /// <summary>
        /// Asks the subscribed sources for fresh readings once, instead of waiting for the next
        /// update.
        /// </summary>
        void PollSubscriptions();

        int GetMasterTransmitterer();

        int GetMasterReceiverer();

        /// <summary>
        /// The test timestamp is returned alongside the per-element results so a caller can tell
        /// when the results were taken. Pass that same timestamp back to SetElementStatusRx with
        /// results of the same layout.
        /// </summary>
        short[] GetElementStatusRx(out ulong testTime);

        /// <summary>
        /// Expected to be given a timestamp and result array in the same form GetElementStatusRx
        /// returns.
        /// </summary>
        void SetElementStatusRx(ulong testTime, short[] testResult);

        /// <summary>
        /// Tx counterpart of GetElementStatusRx, with the same pairing of timestamp and result
        /// array.
        /// </summary>
        short[] GetElementStatusTx(out ulong testTime);

        /// <summary>
        /// Tx counterpart of SetElementStatusRx.
        /// </summary>
        void SetElementStatusTx(ulong testTime, short[] testResult);

        /// <summary>
        /// Get and set form a round trip for the built-in test configuration. Usually the caller
        /// reads it, changes it, and writes it back.
        /// </summary>
        BiteTestConfiguration GetBiteTestConfiguration();

        void SetBiteTestConfiguration(BiteTestConfiguration testConfiguration);

        /// <summary>
        /// Set the signal generator mode.
        /// </summary>
        /// <param name="setting">0: Activates the internal generator.1: Activates the external generator.96: Deactivates the internal sweep generator.97: Deactivates the external sweep generator.</param>
        void SetSignalGenerator(Int32 setting);

        /// <summary>
        /// It shall be useful to have a debug setting in range 0-8. 0 shall be default.
        /// </summary>
        /// <returns>The level.</returns>
        Int32 GetDebugLevel();

        /// <summary>
        /// Notification when elements was disabled.
        /// </summary>
        event EventHandler<BiteDisablingArgs> DisablingElementsPerformedEvent;

        /// <summary>
        /// Notification when modules was disabled.
        /// </summary>
        event EventHandler<BiteDisablingArgs> DisablingModulesPerformedEvent;

        /// <summary>
        /// Notification when boards was disabled.
        /// </summary>
        event EventHandler<BiteDisablingArgs> DisablingBoardsPerformedEvent;

        /// <summary>
        /// Event notification for temperature in celcius status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> TemperaturesChangedEvent;

        /// <summary>
        /// Event notification for 3.3V input voltage status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> Input3V3ChangedEvent;

        /// <summary>
        /// Event notification for 2.5V input voltage status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> Input2V5ChangedEvent;

        /// <summary>
        /// Event notification for 5V input voltage status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> Input5VChangedEvent;

        /// <summary>
        /// Event notification for 1V input voltage status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> Input1VChangedEvent;

        /// <summary>
        /// Event notification for 6V input voltage status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> Input6VChangedEvent;

        /// <summary>
        /// Event notification for 12V input voltage status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> Input12VChangedEvent;

        /// <summary>
        /// Event notification for HV status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> HighVoltageChangedEvent;

        /// <summary>
        /// Event notification for HV2 status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> HighVoltage2ChangedEvent;

        /// <summary>
        /// Event notification for reading of temperatures.
        /// </summary>
        event EventHandler<StatusArrayArgs> Temperatures2ChangedEvent;

        /// <summary>
        /// Event notification for humidity status changes.
        /// </summary>
        event EventHandler<StatusArrayArgs> HumidityChangedEvent;

        /// <summary>
        /// Event notification for board version changes.
        /// </summary>
        event EventHandler<StatusStringArrayArgs> BoardVersionChangedEvent;

        /// <summary>
        /// Event notification for tru status changes.
        /// </summary>
        event EventHandler<StatusStringArgs> TruStatusChangedEvent;

        /// <summary>
        /// Event notification for trigger status changes.
        /// </summary>
        event EventHandler<StatusIntArgs> TriggerStatusChangedEvent;

        /// <summary>
        /// Event notification for status changes.
        /// </summary>
        event EventHandler<StatusIntArrayArgs> ActiveBoardsChangedEvent;

        /// <summary>
        /// Event notification for status changes.
        /// </summary>
        event EventHandler<StatusIntArrayArgs> BoardsNotReceivingChangedEvent;

        /// <summary>
        /// Event notification for status changes.
        /// </summary>
        event EventHandler<StatusIntArrayArgs> BoardsNotTransmittingChangedEvent;

        /// <summary>
        /// Event notification for reading of temperatures.
        /// </summary>
        event EventHandler<StatusIntArrayArgs> TemperatureReadingsChangedEvent;

        /// <summary>
        /// Event notification for signal generator state changes.
        /// </summary>
        event EventHandler<StatusIntArgs> SignalGeneratorChangedEvent;
    }
}

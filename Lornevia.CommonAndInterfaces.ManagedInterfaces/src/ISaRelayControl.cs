/*
 * Controls a relay unit whose output relays and input sensors can be read as whole UInt32 values
 * or one index at a time. Outputs can also be set either way. Status, relay, sensor and log
 * changes arrive through their own delegate-typed events.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Status values with fixed numbers. StatusChangeEvent reports changes as one of these values.
    /// </summary>
    public enum SaStatus
    {
        NOT_INITIATED = 0,
        INITIALIZING = 1,
        INITIALIZED_OK = 2,
        INITIALIZED_FAILURE = 3,
        WARNING = 4,
        CONNECTED_WAITING_FOR_DIALOG_REALIZATION = 5
    }

    public delegate void SaRelayControlChangeEvent(Object sender, ISaRelayControlChangeEventArgs args);
    public delegate void SaStatusChangeEvent(Object sender, SaStatus saControlStatus);
    public delegate void SaLogEvent(Object sender, string level, string message);

    public interface ISaRelayControl
    {
        #region Methods
        void Initialize(UInt32 mask);
        void SetOutRelay(int index, Boolean onOff);
        Boolean GetOutRelay(int index);

        Boolean GetInSensor(int index);
        #endregion

        #region Properties

        UInt32 OutRelays { get; set; }
        UInt32 InSensors { get; }

        #endregion //Properties

        #region Events
        event SaRelayControlChangeEvent RelayOutChangeEvent;
        event SaRelayControlChangeEvent SensorInChangeEvent;
        event SaStatusChangeEvent StatusChangeEvent;
        event SaLogEvent LogEvent;
        #endregion //Events

        int Status { get; }
    }

    /// <summary>
    /// Event data for RelayOutChangeEvent and SensorInChangeEvent, giving the index that changed
    /// and its on/off state.
    /// </summary>
    public interface ISaRelayControlChangeEventArgs
    {
        bool OnOff { get; }
        int Index { get; }
    }
}

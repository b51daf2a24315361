namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Facade over communication with the crane and winch. It switches between Normal, Replay and
    /// Simulation types; most setters only reach the modem, and the getters and events report
    /// state.
    /// </summary>
    public interface ICraneAndWinchController
    {
        void SetSendSimulatedDepthEverySecond(bool sendSimulatedDepthEverySecond);  // simulated depth sent to modem work all the time
        void SetCurrentDepth(double currentDepth);                // When depth is not received from modem work. Used only for simulation

        void SetAdcEnabled(bool adcEnabled);
        event AdcStatusChangedHandler AdcStatusChanged;
        bool AdcEnabled { get; }                                    // Note that depending on communication mode this value can change. Use AdcStatusChanged event to be updated.
        bool AdcAvailable { get; }                                  // Note that depending on communication mode this value can change

        void SetAdcTolerance(double adcTolerance);                  // Only sent to modem.
        double AdcTolerance { get; }                              // Used only in Simulation mode

        event AdcDepthChangedHandler AdcDepthChanged;
        /// <summary>
        /// Integer depth reported while ADC is active; watch AdcDepthChanged rather than polling.
        /// </summary>
        int AdcDepth { get; }

        void SetWinchSpeedFull(bool winchSpeedFull);                 // Only sent to modem.
        event WinchSpeedStatusChangedHandler WinchSpeedStatusChanged;
        bool WinchSpeedFull { get; } // Current state. Only updated from modem if in normal mode.

        void SetHeatingElementOn(bool heatingElementOn);             // Only sent to modem. Must be repeated every 30 minutes to keep element on.
        event HeatingElementStatusChangedHandler HeatingElementStatusChanged;
        bool HeatingElementOn { get; } // Current state. Only updated from modem if in normal mode. If not in normal mode no data is available.

        /// <summary>
        /// Exactly one of these three type setters defines CaWType; CommunicationChanged is raised
        /// when the underlying Communication object is replaced.
        /// </summary>
        void SetCraneAndWinchTypeNormal();
        void SetCraneAndWinchTypeReplay();
        void SetCraneAndWinchTypeSimulation();

        event CraneAndWinchStatusChangedHandler CraneAndWinchStatusChanged;
        CraneAndWinchStatus CaWStatus { get; } // Only texts never raise alarms
        CraneAndWinchType CaWType { get; }

        void RunWinch(RunWinchCommand runWinch);                    // Only sent to modem. Send Stop after other command to STOP
        event RunWinchCommandStatusChangedHandler RunWinchCommandStatusChanged;
        RunWinchCommand RunWinchCommandStatus { get; } // Only updated from modem if in normal mode. If not in normal mode no data is available. The size of the winch is adjusted accordingly.


        /// <summary>
        /// May be swapped when the type changes, so subscribers to its events must resubscribe on
        /// CommunicationChanged.
        /// </summary>
        ICraneAndWinchCommunication Communication { get; }
        event CommunicationChangedHandler CommunicationChanged;

        event ParameterChangedHandler CableLengthChanged;
        /// <summary>
        /// CableLength is an int; watch CableLengthChanged for updates.
        /// </summary>
        int CableLength { get; }


        /// <summary>
        /// Integer value with no change event, so it must be polled.
        /// </summary>
        int HydraulicOilTemperature { get; }
    }
}

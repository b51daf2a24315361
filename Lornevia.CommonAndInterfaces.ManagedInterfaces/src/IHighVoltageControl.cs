using System;
using System.Collections.Generic;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {

    /// <summary>
    /// Transmit power chosen from matching lists of dB, amplitude and voltage levels.
    /// </summary>
    public interface IHighVoltageControl {
        // if get/set reports a value no longer legal, a corresponding legal value will be set and get return will be by LegalValueChangedEventHandler.AmplitudeLevel
        // so apply a value and monitor LegalValueChangedEventHandler
        string DbLevel { get; set; }
        /// <summary>
        /// DbLevels, AmplitudeLevels and VoltageLevels list the legal settings.
        /// </summary>
        List<string> DbLevels { get; }
        double AmplitudeLevel { get; }
        List<double> AmplitudeLevels { get; }
        double VoltageLevel { get; }
        List<double> VoltageLevels { get; }

        /// <summary>
        /// Returns whether a level matches the given amplitude and voltage pair.
        /// </summary>
        bool SetLevelFromAmplitudeAndVoltage(double amplitude, double voltage);

        event HighVoltageChangeEventHandler OnHighVoltageChange;  
        /// <summary>
        /// Raised when power parameters change, as well as the voltage change event.
        /// </summary>
        event Action PowerParameterChanged;
    }
}

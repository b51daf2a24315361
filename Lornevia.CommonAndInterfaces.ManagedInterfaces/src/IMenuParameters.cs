using System;
using System.Linq;


namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    /// <summary>
    /// Menu parameter values; global parameters and backing parameters can be saved and loaded.
    /// </summary>
    public interface IMenuParameters {
        // Initialization of menu parameters
        void Initialize();
        /// <summary>
        /// One event is raised for parameter changes and another for backing parameter changes.
        /// </summary>
        event ParameterChangedEventHandler ParameterChanged;
        event BackingParameterChangedEventHandler BackingParameterChanged;

        // Controlling menu replay state - when control mode is switching
        void TurnOffAllButtonsVisualState();
        /// <summary>
        /// Turns on the visual state of one button by parameter name.
        /// </summary>
        void TurnOnButtonVisualState(string paramName);
        void SetValue(String paramName, object currentValue);
        object GetValue(String paramName, object defaultValue);

        // Determine if value is affecting all views
        bool DoApplyToAll(string parameterName);

        // Write or Load from Backup state
        // Connect to Mediating object for write/read
        void UpdateBackingParameter(string parameterName, object newValue);
        // Load specific generic parameter into TopsideState
        bool IsParameterGlobal(string parameterName);

        /// <summary>
        /// Saves state to, and loads state from, the given storage.
        /// </summary>
        void SaveState(IParamStg paramStg);
        void LoadState(IParamStg paramStg);
    }
}

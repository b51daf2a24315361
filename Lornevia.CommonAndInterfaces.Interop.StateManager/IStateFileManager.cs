namespace Lornevia.CommonAndInterfaces.Interop.StateManager
{
    /// <summary>
    /// The core's state file manager: lists, activates and saves the user and factory settings.
    /// </summary>
    public interface IStateFileManager
    {
        void EnumListOfUserStates(ref object stateList);
        void EnumListOfDefaultStates(ref object stateList);
        void ActivateState(string stateName, bool activateOnClient, object client, bool keepCurrent);
        void SaveCurrentStateAs(string stateName, EffectOnSave effect);
    }
}

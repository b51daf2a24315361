namespace Lornevia.CommonAndInterfaces.Interop.StateManager
{
    /// <summary>
    /// What saving the current state does afterwards.
    /// </summary>
    public enum EffectOnSave
    {
        ActivateStateOnClient
    }
}

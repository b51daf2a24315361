namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Loads and saves an object's state in the storage passed as the state context (first version:
    /// a partial flag instead of the flag word of IPersistStateDN).
    /// </summary>
    public interface IPersistState
    {
        void LoadState(object pUnkStateContext, bool bPartialLoad, object pIUnkClientsEnum);
        void SaveState(object pUnkStateContext, bool bPartialSave, object pIUnkClientsEnum);
    }
}

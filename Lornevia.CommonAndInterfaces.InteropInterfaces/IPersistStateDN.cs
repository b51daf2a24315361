namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// Loads and saves a component's state in the storage passed as the state context.
    /// </summary>
    public interface IPersistStateDN
    {
        void LoadState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result);
        void SaveState_r(object pUnkStateContext, int persistStateFlag, object pIUnkClientsEnum, out int result);
    }
}

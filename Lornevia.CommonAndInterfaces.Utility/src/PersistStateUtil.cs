/*
 * Saves or loads persisted state on an object that implements either IPersistStateDN or
 * IPersistState, preferring the first. Both methods follow the same shape. They first try
 * IPersistStateDN, which takes the flag as is and writes its status into result. Otherwise they
 * fall back to IPersistState, with the flag reduced to a bool.
 */
using Lornevia.CommonAndInterfaces.InteropInterfaces;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public static class PersistStateUtil
    {
        public static int SavePersistState(object pUnkStateContext, object persistStateObject, int persistStateFlag, object pIUnkClientsEnum, int result)
        {
            IPersistStateDN state = persistStateObject as IPersistStateDN;
            if (state != null)
            {
                state.SaveState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
            }
            else
            {
                var state2 = persistStateObject as IPersistState;
                if (state2 != null)
                {
                    // The fallback gets true when the flag has bit 2 or bit 4 set: for example, 4
                    // or 6 give true, while 0 or 1 give false.
                    bool saveForExport = ((6 & persistStateFlag) != 0);
                    state2.SaveState(pUnkStateContext, saveForExport, pIUnkClientsEnum);
                }
            }
            // result comes back unchanged when the object implements neither interface, or
            // implements only IPersistState.
            return result;
        }

        public static int LoadPersistState(object pUnkStateContext, object persistStateObject, int persistStateFlag, object pIUnkClientsEnum, int result)
        {
            IPersistStateDN state = persistStateObject as IPersistStateDN;
            if (state != null)
            {
                state.LoadState_r(pUnkStateContext, persistStateFlag, pIUnkClientsEnum, out result);
            }
            else
            {
                var state2 = persistStateObject as IPersistState;
                if (state2 != null)
                {
                    // The same mask as in SavePersistState decides the bool here, so a given flag
                    // maps the same way for load and save.
                    bool saveForExport = ((6 & persistStateFlag) != 0);
                    state2.LoadState(pUnkStateContext, saveForExport, pIUnkClientsEnum);
                }
            }
            return result;
        }
    }
}

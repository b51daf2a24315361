/*
 * Controls ping modes by name. It adds pings to named arrays, optionally under a requested ping
 * id. It requests and releases fans between a transmit array and a receive array, and it deletes
 * or selects pings. IPingModeManager extends the COM-visible manager with auto-search bearing
 * source access.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPingModeControl
    {
          string[] GetArrayNames();
        string AddPing(string array, string pingType);
        string AddPing(string array, string pingType, string requestedPingid);

		string RequestFan(string txArray, string rxArray, string pingType, int pingId);
        string RequestFan(string txArray, string rxArray, string pingType, int pingId, string requestedPingId);
        bool ReleaseFan(string txArray, string rxArray, string pingType, int pingId);

        bool DeletePing(string pingName);
        bool SetSelectedPing(string pingName);
    }

    #region Import from library

    public interface IPingModeManager : IPingModeManagerForCOM
    {
        AutoSearchBearingSource GetAutoSearchBearingSource();
    }

    #endregion
}

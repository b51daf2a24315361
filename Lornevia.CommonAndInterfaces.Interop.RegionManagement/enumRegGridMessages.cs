namespace Lornevia.CommonAndInterfaces.Interop.RegionManagement
{
    /// <summary>
    /// The grid recalculation steps sent with WM_GRID_RECALCULATION.
    /// </summary>
    public enum enumRegGridMessages
    {
        Grid_Data_Update_Ping,
        Grid_Data_MasterStart,
        Grid_Data_MasterTerm,
        Grid_Data_MasterRun,
    }
}

namespace Lornevia.DataOutputManagement.SounderOutputMgr.Output
{
    /// <summary>
    /// The state of the processed-data recording parameter.
    /// </summary>
    public enum EnumRecord
    {
        Reset = 0,
        Set = 1
    }
}

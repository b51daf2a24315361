namespace Lornevia.DataOutputManagement.SounderOutputMgr.Output
{
    /// <summary>
    /// How an output file is closed: automatically (file split, new raw or replay file, stop) or
    /// manually (recording switched off).
    /// </summary>
    public enum EnumTerminationMode
    {
        Automatic = 0,
        Manual = 1
    }
}

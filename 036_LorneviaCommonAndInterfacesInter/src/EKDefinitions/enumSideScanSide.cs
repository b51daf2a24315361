namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Port is 0 and starboard is 1.
    /// </summary>
    public enum enumSideScanSide
    {
        PortSide,
        StarboardSide,
    }
}

namespace Lornevia.CommonAndInterfaces.TopsideApiInterfaces
{
    /// <summary>
    /// Running state of the crane and winch cable, as the CraneAndWinchCableRunningState parameter
    /// carries it.
    /// </summary>
    public enum CraneAndWinchCableRunningState
    {
    }
}

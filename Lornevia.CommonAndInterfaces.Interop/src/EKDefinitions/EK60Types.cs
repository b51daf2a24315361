namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Result code of the sounder's calls: no error.
    /// </summary>
    public enum EK60Types
    {
        EK_NOERROR = 0
    }
}

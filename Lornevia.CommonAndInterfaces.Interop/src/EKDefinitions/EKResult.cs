namespace Lornevia.CommonAndInterfaces.Interop.EKDefinitions
{
    /// <summary>
    /// Result code of the core's calls: no error.
    /// </summary>
    public enum EKResult
    {
        EK_NOERROR = 0
    }
}

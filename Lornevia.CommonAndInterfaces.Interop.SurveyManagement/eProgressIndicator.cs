namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// Progress of the database storage.
    /// </summary>
    public enum eProgressIndicator
    {
        eNotActive,
        eStarted,
        eFinished,
    }
}

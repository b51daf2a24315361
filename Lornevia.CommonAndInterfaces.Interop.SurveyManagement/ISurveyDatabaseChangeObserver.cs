namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// Told when the survey database changes.
    /// </summary>
    public interface ISurveyDatabaseChangeObserver
    {
        void NotifyDatabaseChanged(long hint);
    }
}

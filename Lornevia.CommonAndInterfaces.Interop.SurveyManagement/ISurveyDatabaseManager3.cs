namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// The survey database.
    /// </summary>
    public interface ISurveyDatabaseManager3
    {
        void CommitChanges();
    }
}

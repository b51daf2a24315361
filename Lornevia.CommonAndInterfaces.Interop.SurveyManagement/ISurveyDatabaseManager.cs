namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// The survey database manager; its users reach the database through ISurveyDatabase.
    /// </summary>
    public interface ISurveyDatabaseManager
    {
    }
}

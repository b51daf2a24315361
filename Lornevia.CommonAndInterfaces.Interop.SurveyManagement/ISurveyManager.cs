namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// The survey manager service; its users reach it as a parameter provider and file navigation.
    /// </summary>
    public interface ISurveyManager
    {
    }
}

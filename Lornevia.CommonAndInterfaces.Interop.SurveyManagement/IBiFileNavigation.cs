namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// Navigation in the survey's data files.
    /// </summary>
    public interface IBiFileNavigation
    {
        void RequestData(int position, short message);
    }
}

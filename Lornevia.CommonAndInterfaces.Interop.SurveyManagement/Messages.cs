namespace Lornevia.CommonAndInterfaces.Interop.SurveyManagement
{
    /// <summary>
    /// Messages of the survey data requests.
    /// </summary>
    public enum Messages
    {
        /// <summary>
        /// The private base 1096 (as EKMessages) plus an offset of its own.
        /// </summary>
        WM_MASTERUPDATE = 1096 + 90,
    }
}

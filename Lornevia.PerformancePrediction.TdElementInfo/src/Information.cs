namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// Keys of IInformation.SetInfo that more than one class uses.
    /// </summary>
    public static class Information
    {
        /// <summary>
        /// Element data has been published: the top level notes the time.
        /// </summary>
        public const string SetTime = "SetTime";
    }
}

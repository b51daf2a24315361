namespace Lornevia.CommonAndInterfaces.Interfaces
{
    /// <summary>
    /// The calibration dialog's view model as the calibration report writer sees it.
    /// </summary>
    public interface ICalibrationFormControlViewModel
    {
        /// <summary>
        /// Progress of the running operation [%].
        /// </summary>
        int Progress { get; set; }
    }
}

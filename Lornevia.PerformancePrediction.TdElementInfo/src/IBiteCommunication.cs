namespace Lornevia.PerformancePrediction.TdElementInfo
{
    /// <summary>
    /// A subscriber of ElementDataReception: gets each complete ElementAmplitudeData or
    /// ElementComplexData.
    /// </summary>
    public interface IBiteCommunication
    {
        void DataReceived(object DataSource);
    }
}

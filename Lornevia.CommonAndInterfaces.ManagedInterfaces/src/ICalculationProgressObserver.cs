namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// Whether a calculation has not yet started or has finished.
    /// </summary>
    public enum CalcuationProgress { NotStarted, Finished };
    
    public interface ICalculationProgressObserver
    {
        /// <summary>
        /// Progress is reported as an int.
        /// </summary>
        void NotifyCalculationProgressObserver(int progress);
    }
}

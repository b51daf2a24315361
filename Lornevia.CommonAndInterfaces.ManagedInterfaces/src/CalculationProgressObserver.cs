namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    /// <summary>
    /// The enum name is spelled Calcuation; keep it as declared.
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

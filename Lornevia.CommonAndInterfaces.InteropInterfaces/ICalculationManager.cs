namespace Lornevia.CommonAndInterfaces.InteropInterfaces
{
    /// <summary>
    /// The calculation (log) interval: set and read by axis type and flag.
    /// </summary>
    public interface ICalculationManager
    {
        void SetLogInterval(int spanType, object span, uint flag);
        void GetLogInterval(int spanType, out object span, uint flag);
    }
}

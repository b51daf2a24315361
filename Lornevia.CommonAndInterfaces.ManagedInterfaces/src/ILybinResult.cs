/*
 * Result of a Lybin calculation: a PoD grid, ray trace data, result range and depth, a
 * live-calculation flag and the setup used.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces {
    public interface ILybinResult {
        bool IsLiveCalculation { get; }
        double[,] PoDData { get; }
        double[][][] RayTraceData { get; }
        double ResultRange { get; }
        double ResultDepth { get; }
        ILybinSetup CalculationParameters { get; }
    }
}

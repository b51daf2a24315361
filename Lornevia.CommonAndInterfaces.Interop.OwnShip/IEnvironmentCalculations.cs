namespace Lornevia.CommonAndInterfaces.Interop.OwnShip
{
    /// <summary>
    /// The core's water environment calculations: absorption, sound speed and depth correction.
    /// </summary>
    public interface IEnvironmentCalculations
    {
        double CalculateAbsorption(double frequency, double salinity, double depth, double ph, double soundVelocity, double temperature);
        double GetDepthCorrection(double uncorrectedDepth, double transducerDepth);
        double CalculateSoundSpeed(bool seaWater, double salinity, double depth, double temperature);
    }
}

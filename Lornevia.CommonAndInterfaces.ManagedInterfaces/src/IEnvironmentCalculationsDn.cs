/*
 * COM-visible environment math. It computes absorption from frequency, salinity, depth, pH, sound
 * velocity and temperature, and sound speed with a seaWater flag, salinity, depth and temperature.
 */
using System;
using System.Runtime.InteropServices;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnvironmentCalculationsDn
    {
        double CalculateAbsorption(double frequency4Calculation, double salinity4Calculation,
                                    double depth4Calculation, double pH, double soundVelocity4Calculation,
                                    double temperature4Calculation);

        double CalculateSoundSpeed(bool seaWater, double salinity4Calculation, double depth4Calculation,
                                    double temperature4Calculation);


        /// <summary>
        /// Salinity comes from conductivity; temperature4Calculation defaults to 15 when omitted.
        /// </summary>
        double CalculateSalinity(double conductivity4Calculation, Double temperature4Calculation = 15);
    }
}

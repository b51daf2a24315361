/*
 * Runs calculations from an ILybinSetup. Callers set manual live values and a depth calculator,
 * then start a calculation whose result comes back through the given handler. They can follow live
 * results through LiveCalculationEvent or read the latest from LiveCalculationResult.
 */
using System;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IPoDManager
    {
        void SetManualLiveValues(ManualLiveValues manualLiveValues);
        ManualLiveValues GetManualLiveValues();
        void SetDepthCalculator(ITowedBodyViewDepthCalculator depthCalculator);

        event Action<ILybinResult> LiveCalculationEvent;

        ILybinResult LiveCalculationResult { get; }

        void Calculate(ILybinSetup parameters, double rangeScale, double depthScale, Action<ILybinResult> resultHandler);
        void Calculate(ILybinSetup parameters, Action<ILybinResult> resultHandler);

        ILybinSetup GetLybinSetup();
        ILybinSetup GetLiveLybinSetup();
    }
}

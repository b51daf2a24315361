/*
 * Loads, checks, activates and saves compass deviation curves identified by file name. The active
 * file name is announced through an Action<string> event, and lookups return the curve through out
 * parameters.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    using System;

    public interface ICompassDeviationManager
    {
        bool GetAlternativeDeviationCurve(string fileName, out DeviationCurve deviationCurve);

        bool ActivateDeviationCurve(string fileName);

        void GetActiveDeviationCurve(out string fileName, out DeviationCurve deviationCurve);

        bool ActivateAndSaveDeviationCurve(string fileName, DeviationCurve deviationCurve);

        bool ValidDeviationCurvePoints(DeviationCurve deviationCurve);

        event Action<string> ActiveDeviationCurveFileNameChanged;
    }
}

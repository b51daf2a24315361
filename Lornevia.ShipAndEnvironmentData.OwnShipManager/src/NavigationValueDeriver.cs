using System;
using System.Collections.Generic;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Picks the navigation value to use among the telegrams that deliver it: the valid value
    /// with the lowest priority number, or the value of the selected telegram. The chosen value
    /// goes to the target's UnCorrectedBestValue (DataReceived2) and its telegram name to the
    /// target's TelegramType; the caller decides when to take it as the target's value.
    /// </summary>
    public class NavigationValueDeriver : INavigationValueDeriver
    {
        private const string Auto = "Auto";

        public int DeriveDirections(List<ITelegramValue> sources, IParameterValue<double> target, out string intrumentPosition, string primarySelection, string secondarySelection)
        {
            intrumentPosition = string.Empty;
            if (sources == null || target == null)
                return (int)Errors.NullPointer;

            // A selected telegram is the only one used; otherwise the telegram selected for the
            // other direction value is preferred when it delivers this value too.
            if (IsSelection(primarySelection))
                return Derive(sources, target, primarySelection, out intrumentPosition);

            if (IsSelection(secondarySelection) && Best(sources, target, secondarySelection) != null)
                return Derive(sources, target, secondarySelection, out intrumentPosition);

            return Derive(sources, target, Auto, out intrumentPosition);
        }

        /// <summary>
        /// The target is the total speed (or a component alone); a component that is the target
        /// itself takes the value at once.
        /// </summary>
        public int DeriveSpeeds(List<ITelegramValue> sources, IParameterValue<double> heading, IParameterValue<double> course, IParameterValue<double> target, out string intrumentPosition, string telegramSelection)
        {
            intrumentPosition = string.Empty;
            if (sources == null || target == null)
                return (int)Errors.NullPointer;

            var result = Derive(sources, target, telegramSelection, out intrumentPosition);
            if (result >= 0 && !target.IsManual && (ReferenceEquals(heading, target) || ReferenceEquals(course, target)))
            {
                target.Value = target.UnCorrectedBestValue;
            }
            return result;
        }

        public int DeriveBestPosition(List<ITelegramValue> sources, IParameterValue<double> target, out string intrumentPosition, string telegramSelection)
        {
            intrumentPosition = string.Empty;
            if (sources == null || target == null)
                return (int)Errors.NullPointer;

            return Derive(sources, target, telegramSelection, out intrumentPosition);
        }

        /// <summary>
        /// Depth below surface (DBS) and below transducer (DBT) are derived each from their own
        /// values; the result is the better of the two.
        /// </summary>
        public int DeriveDepth(List<ITelegramValue> sources, IParameterValue<double> dbs, IParameterValue<double> dbt, out string intrumentPosition, string telegramSelection)
        {
            intrumentPosition = string.Empty;
            if (sources == null || dbs == null || dbt == null)
                return (int)Errors.NullPointer;

            string dbtPosition;
            var dbtResult = Derive(sources, dbt, telegramSelection, out dbtPosition);
            var dbsResult = Derive(sources, dbs, telegramSelection, out intrumentPosition);
            if (dbsResult >= 0)
                return dbsResult;

            intrumentPosition = dbtPosition;
            return dbtResult;
        }

        /// <summary>
        /// Course over ground = heading + drift angle, the drift angle being atan2(athwart, along)
        /// (athwart positive to starboard). Degrees, 0 to 360.
        /// </summary>
        public int DeriveCourseFrom2AxisLog(IParameterValue<double> speedAlong, IParameterValue<double> speedAthwart, IParameterValue<double> heading, IParameterValue<double> course)
        {
            if (speedAlong == null || speedAthwart == null || heading == null || course == null)
                return (int)Errors.NullPointer;

            if (speedAlong.Value == 0 || speedAthwart.Value == 0)
                return (int)Errors.NoValidAvailable;

            var drift = Math.Atan2(speedAthwart.Value, speedAlong.Value) * 180.0 / Math.PI;
            course.Value = Normalize(heading.Value + drift);
            return (int)Errors.NoError;
        }

        /// <summary>
        /// Splits the speed over ground into its along and athwart parts from the angle between
        /// course and heading: along = speed cos(course - heading), athwart = speed sin(course - heading).
        /// </summary>
        public int DeriveSpeedAthwartFromCourse(IParameterValue<double> heading, IParameterValue<double> course, IParameterValue<double> speed, IParameterValue<double> speedAlong, IParameterValue<double> speedAthwart)
        {
            if (heading == null || course == null || speed == null || speedAlong == null || speedAthwart == null)
                return (int)Errors.NullPointer;

            var drift = (course.Value - heading.Value) * Math.PI / 180.0;
            speedAlong.Value = speed.Value * Math.Cos(drift);
            speedAthwart.Value = speed.Value * Math.Sin(drift);
            return (int)Errors.NoError;
        }

        private static bool IsSelection(string selection)
        {
            return !string.IsNullOrEmpty(selection) && selection != Auto;
        }

        /// <summary>
        /// The valid value for the target (same name) with the lowest priority number; with a
        /// selection only the selected telegram's value.
        /// </summary>
        private static ITelegramValue<double> Best(IEnumerable<ITelegramValue> sources, IParameterValue<double> target, string selection)
        {
            ITelegramValue<double> best = null;
            foreach (var source in sources)
            {
                var value = source as ITelegramValue<double>;
                if (value == null || value.InputStatus != InputStatus.Valid || value.Name != target.Name)
                    continue;
                if (IsSelection(selection) && value.TelegramName != selection)
                    continue;
                if (best == null || value.Priority < best.Priority)
                    best = value;
            }
            return best;
        }

        private static int Derive(List<ITelegramValue> sources, IParameterValue<double> target, string selection, out string intrumentPosition)
        {
            intrumentPosition = string.Empty;
            var best = Best(sources, target, selection);
            if (best == null)
            {
                var anyInput = sources.Exists(s => s != null && s.Name == target.Name && s.InputStatus != InputStatus.Missing);
                if (!target.IsManual)
                {
                    target.InputStatus = anyInput ? InputStatus.Wrong : InputStatus.Missing;
                }
                return anyInput ? (int)Errors.NoValidAvailable : (int)Errors.NoSourceForValue;
            }

            target.TelegramType = best.TelegramName;
            target.DataReceived2(best);
            if (!target.IsManual)
            {
                target.InputStatus = best.InputStatus;
            }

            // The instrument position is "installation point@sensor"; the point names the
            // via-point that the value is measured at.
            var position = best.InstrumentPosition ?? string.Empty;
            var at = position.LastIndexOf('@');
            intrumentPosition = at >= 0 ? position.Remove(at) : position;
            return (int)Errors.NoError;
        }

        private static double Normalize(double degrees)
        {
            degrees %= 360.0;
            return degrees < 0 ? degrees + 360.0 : degrees;
        }
    }
}

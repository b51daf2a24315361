namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using System.Collections.Generic;

    using CommonAndInterfaces.GeoTransform;

    /// <summary>
    /// Merges several telegram sources into one navigation value; each method returns an error code
    /// rather than throwing.
    /// </summary>
    public interface INavigationValueDeriver
    {
        /// <summary>
        /// Combines supported telegrams into a single value.
        /// </summary>
        /// <param name="sources">Telegrams to be combined (in order of priority).</param>
        /// <param name="target">The target value.</param>
        /// <param name="intrumentPosition">Position of the derived value.</param>
        /// <param name="primarySelection">Telegram to be used (OR).</param>
        /// <param name="secondarySelection">Telegram to be used (AND), "" when no current primary selected.</param>
        /// <returns>
        /// An error code.
        /// </returns>
        int DeriveDirections(List<ITelegramValue> sources, IParameterValue<double> target, out string intrumentPosition, string primarySelection, string secondarySelection);

        /// <summary>
        /// Combines supported telegrams into a single value.
        /// </summary>
        /// <param name="sources">Telegrams to be combined (in order of priority).</param>
        /// <param name="heading">Heading value. (Not from this object)</param>
        /// <param name="course">Course value. (Not from this object)</param>
        /// <param name="target">The target value.</param>
        /// <param name="intrumentPosition">Position of the derived value.</param>
        /// <param name="telegramSelection">Telegram to be used (OR).</param>
        /// <returns>
        /// An error code.
        /// </returns>
        int DeriveSpeeds(List<ITelegramValue> sources, IParameterValue<double> heading, IParameterValue<double> course, IParameterValue<double> target, out string intrumentPosition, string telegramSelection);

        /// <summary>
        /// Combines supported telegrams into a single value.
        /// </summary>
        /// <param name="sources">Telegrams to be combined (in order of priority).</param>
        /// <param name="target">The target value.</param>
        /// <param name="intrumentPosition">Position of the derived value.</param>
        /// <param name="telegramSelection">Telegram to be used (OR).</param>
        /// <returns>
        /// An error code.
        /// </returns>
        int DeriveBestPosition(List<ITelegramValue> sources, IParameterValue<double> target, out string intrumentPosition, string telegramSelection);

        /// <summary>
        /// Combines values of two measures into a single measurement.
        /// </summary>
        /// <param name="sources">Telegrams to be combined (DBT, DBS).</param>
        /// <param name="dbs">Draft sensor depth.</param>
        /// <param name="dbt">Bottom depth.</param>
        /// <param name="intrumentPosition">Position of the derived value.</param>
        /// <param name="telegramSelection">Telegram to be used.</param>
        /// <returns>
        /// An error code.
        /// </returns>
        int DeriveDepth(List<ITelegramValue> sources, IParameterValue<double> dbs, IParameterValue<double> dbt, out string intrumentPosition, string telegramSelection);

        /// <summary>
        /// Derives Ship course from speed along (Vao), speed athwart (Vam), Heading (Hdg) and Course (Cog)
        /// </summary>
        /// <remarks>
        /// Note: speed along (Vao) and speed athwart (Vam), must be non-zero for result to be valid!
        /// </remarks>
        /// <param name="speedAlong">Speed Along value.</param>
        /// <param name="speedAthwart">Speed Athwart value.</param>
        /// <param name="heading">Heading value.</param>
        /// <param name="course">Course value.</param>
        /// <returns>Returns an error code.</returns>
        int DeriveCourseFrom2AxisLog(IParameterValue<double> speedAlong, IParameterValue<double> speedAthwart, IParameterValue<double> heading, IParameterValue<double> course);
    }
}

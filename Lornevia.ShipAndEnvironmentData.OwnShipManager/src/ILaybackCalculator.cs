namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    using CommonAndInterfaces.GeoTransform;

    /// <summary>
    /// Places a towed body from cable counter readings, vessel motion and water depth.
    /// </summary>
    public interface ILaybackCalculator
    {
        /// <summary>
        /// Calculates towed body depth (including cable length and depth).
        /// </summary>
        /// <returns>Towed body depth.</returns>
        double CalculateTowedBodyDepth(
            Vector3 cableCounterTranslation,
            double cableCounterLength,
            double waterLevelDepth,
            double vesselSpeed,
            double vesselHeave);

        /// <summary>
        /// Calculates towed body position
        /// </summary>
        /// <returns>Towed body position</returns>
        Vector3 CalculateTowedBodyPosition(
            Vector3 cableCounterTranslation,
            double cableCounterLength,
            Vector3 transducerTranslation,
            double towedBodyDepth);

        /// <summary>
        /// Updates the towed body position.
        /// </summary>
        /// <param name="towedBodyPosition">Calculated towed body position.</param>
        void UpdateTowedBodyPosition(Vector3 towedBodyPosition);
    }
}

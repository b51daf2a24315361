namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    /// <summary>
    /// Converts points between the tower coordinate systems and world coordinates using the
    /// attitude and position set beforehand.
    /// </summary>
    public interface IPositionTransform
    {
        /// <summary>
        /// Transforms position and depth from tower coordinate system to world coordinate system
        /// </summary>
        /// <remarks>
        /// Tower Coordinate system is used in the code and the ENU World coordinates is the normal coordinates on the earth.
        /// Ref to Turn On - and Design spec for the Tower Coordinate systems.
        /// </remarks>
        /// <param name="forward">Forward (Lo) input in meter</param>
        /// <param name="athwart">Athwart (La) input in meter</param>
        /// <param name="rDepth">Depth input in meter</param>
        /// <param name="latitudeDeg">Latitude output in degree</param>
        /// <param name="longitudeDeg">Longitude output in degree</param>
        /// <param name="aDepth">Depth output in meter</param> 
        /// <returns>
        /// 0 - Calculation was executed sucsessfully
        /// 1 – Some calculation error occurred internally
        /// </returns>
        int Tcs2World(double forward, double athwart, double rDepth, out double latitudeDeg, out double longitudeDeg, out double aDepth);

        /// <summary>
        /// Transforms position and depth from horizontally stabilized tower coordinate system to world coordinate system
        /// </summary>
        /// <remarks>
        /// Tower Coordinate system is used in the code and the ENU World coordinates is the normal coordinates on the earth.
        /// Ref to Turn On - and Design spec for the Tower Coordinate systems.
        /// </remarks>
        /// <param name="forward">Forward (Lo) input in meter</param>
        /// <param name="athwart">Athwart (La) input in meter</param>
        /// <param name="rDepth">Depth input in meter</param>
        /// <param name="latitudeDeg">Latitude output in degree</param>
        /// <param name="longitudeDeg">Longitude output in degree</param>
        /// <param name="aDepth">Depth output in meter</param>
        /// <returns>
        /// 0 - Calculation  was executed sucsessfully
        /// 1 – Some calculation error occurred internally
        /// </returns>
        int Htcs2World(double forward, double athwart, double rDepth, out double latitudeDeg, out double longitudeDeg, out double aDepth);

        /// <summary>
        /// Transforms position and depth from horizontally stabilized tower coordinate system to world coordinate system (ENU)
        /// </summary>
        /// <param name="forward">Forward (Lo) input in meter</param>
        /// <param name="athwart">Athwart (La) input in meter</param>
        /// <param name="rDepth">Depth input in meter</param>
        /// <param name="easting">Easting output</param>
        /// <param name="northing">Northing output</param>  
        /// <param name="aDepth">Depth output in meter</param>         
        /// <returns>
        /// 0 - Calculation  was executed sucsessfully
        /// 1 – Some calculation error occurred internally
        /// </returns>
        int Htcs2EastingNorthing(double forward, double athwart, double rDepth, out double easting, out double northing, out double aDepth);

        /// <summary>
        /// Sets roll (math convention), pitch (math convention), heading (aviation convention) for next transformation.
        /// </summary>
        /// <param name="rollDeg">Roll in degree.</param>
        /// <param name="pitchDeg">Pitch in degree.</param>
        /// <param name="headingDeg">Heading of vehicle in degree.</param>
        void SetMru(double rollDeg, double pitchDeg, double headingDeg);

        /// <summary>
        /// Sets latitude and longitude for next transformation.
        /// </summary>
        /// <param name="latitudeDeg">Latitude in degree.</param>
        /// <param name="longitudeDeg">Longitude in degree.</param>        
        /// <param name="depth">Depth in meter.</param>
        void SetPosition(double latitudeDeg, double longitudeDeg, double depth);

        /// <summary>
        /// Gives the offset from startPoint to endPoint; roll and pitch are in radians here, unlike
        /// SetMru, which takes degrees.
        /// </summary>
        void RelativePositionBetweenPoints(Point startPoint, Point endPoint, double rollRad, double pitchRad, out PositionInformation relativePosition);
    }
}

using System;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.ShipAndEnvironmentData.OwnShipManager
{
    public class PositionTransform : IPositionTransform
    {
        private readonly Lornevia.CommonAndInterfaces.GeoTransform.Vessel _ownShip = new Lornevia.CommonAndInterfaces.GeoTransform.Vessel();
        private readonly MapProjection _mapProjection = new MapProjection(new EquiRectangularMapProjection());

        private double _vesselDepth = 0;
        private double _transmitHeadingDeg = 0.0;
        private double _transmitPitchDeg = 0.0;
        private double _transmitRollDeg = 0.0;

        public PositionTransform()
        {
        }

        #region Implementation of IPositionTransform

        /// <summary>
        /// Easting is read from Y and northing from X because the world frame keeps northing in X,
        /// matching SetPosition.
        /// </summary>
        public int Tcs2World(double forward, double athwart, double rDepth, out double latitudeDeg, out double longitudeDeg, out double aDepth)
        {
            // Uses the full transducer matrix, so the result includes the roll and pitch last
            // given to SetMru.
            IVector3 pos = Vector3.TransformCoordinate(new Vector3(forward, athwart, rDepth), _ownShip.Transducer2WorldMatrix);
            double lat;
            double lon;
            _mapProjection.EastingNorthing2LatLon(pos.Y, pos.X, out lat, out lon);
            latitudeDeg = Helpers.ToDegrees(lat);
            longitudeDeg = Helpers.ToDegrees(lon);
            aDepth = pos.Z;
            // Always returns 0; there is no failure code.
            return 0;
        }

        public int Htcs2World(double forward, double athwart, double rDepth, out double latitudeDeg, out double longitudeDeg,
                              out double aDepth)
        {
            // The horizontal matrix is used here, unlike Tcs2World.
            IVector3 pos = Vector3.TransformCoordinate(new Vector3(forward, athwart, rDepth), _ownShip.HorizontalTransducer2WorldMatrix);
            double lat;
            double lon;
            _mapProjection.EastingNorthing2LatLon(pos.Y, pos.X, out lat, out lon);
            latitudeDeg = Helpers.ToDegrees(lat);
            longitudeDeg = Helpers.ToDegrees(lon);
            aDepth = pos.Z;
            return 0;
        }

        public int Htcs2EastingNorthing(double forward, double athwart, double rDepth, out double easting, out double northing,
                                        out double aDepth)
        {
            IVector3 pos = Vector3.TransformCoordinate(new Vector3(forward, athwart, rDepth), _ownShip.HorizontalTransducer2WorldMatrix);

            easting = pos.Y;
            northing = pos.X;
            aDepth = pos.Z;

            return 0;
        }

        /// <summary>
        /// The attitude is only stored and takes effect on the next SetPosition call, so call
        /// SetMru first.
        /// </summary>
        public void SetMru(double rollDeg, double pitchDeg, double headingDeg)
        {
            _transmitRollDeg = rollDeg;
            _transmitPitchDeg = pitchDeg;
            _transmitHeadingDeg = headingDeg;
        }

        /// <summary>
        /// Each call re-centres the projection on the vessel, so world coordinates are local to the
        /// last fix and the vessel sits near the origin.
        /// </summary>
        public void SetPosition(double latitudeDeg, double longitudeDeg, double depth)
        {
            var geoOrigin = new GeoPos(Helpers.ToRadians(latitudeDeg), Helpers.ToRadians(longitudeDeg));
            _vesselDepth = depth;
            _mapProjection.Center = geoOrigin;

            WorldPos? vesselPosition = _mapProjection.Geo2World(geoOrigin);

            // If projection fails, the vessel keeps its previous position and rotation, though the
            // projection centre has already moved.
            if (vesselPosition != null)
            {
                _ownShip.SetVesselPositionRotation(
                    new Vector3(vesselPosition.Value.Northing, (vesselPosition.Value.Easting), 
                                _vesselDepth),
                    Helpers.ToRadians(_transmitHeadingDeg),
                    Helpers.ToRadians(_transmitPitchDeg),
                    Helpers.ToRadians(_transmitRollDeg));
            }
        }

        /// <summary>
        /// Takes the offset difference from startPoint to endPoint and rotates it by roll about X
        /// and then pitch about Y; heading is not applied.
        /// </summary>
        public void RelativePositionBetweenPoints(Point startPoint, Point endPoint, double rollRad, double pitchRad, out PositionInformation relativePosition)
        {
            var diff = new Vector3(
                endPoint.Installation.OffsetX - startPoint.Installation.OffsetX,                // Difference in x value of point's position from origo in the point's parent's coordinate system
                endPoint.Installation.OffsetY - startPoint.Installation.OffsetY,                // Difference in y value of point's position from origo in the point's parent's coordinate system
                endPoint.Installation.OffsetZ - startPoint.Installation.OffsetZ);               // Difference in z value of point's position from origo in the point's parent's coordinate system

            var factory = new GeoObjectsFactory();
            IMatrix mg = factory.CreateNewMatrix().IdentityMatrix;
            IVector3 zeroVector = factory.CreateNewVector3();

            // Rotation calculation
            if (Math.Abs(rollRad) > Double.Epsilon)
            {
                mg = mg.Multiply(factory.CreateNewRotationMatrix(zeroVector.UnitXVector, rollRad));
            }

            if (Math.Abs(pitchRad) > Double.Epsilon)
            {
                // Points are row vectors (v * M), so pitch is multiplied on the right after roll,
                // and the roll is applied to the vector first.
                mg = mg.Multiply(factory.CreateNewRotationMatrix(zeroVector.UnitYVector, pitchRad));
            }

            IVector3 relativeToStart = Vector3.TransformCoordinate(diff, mg);   // Relative position of point to startpoint 

            relativePosition = new PositionInformation
            {
                RelativeX = relativeToStart.X,  // Relative position of point to startpoint.RelativeTo in x direction
                RelativeY = relativeToStart.Y,  // Relative position of point to startpoint.RelativeTo in y direction
                RelativeZ = relativeToStart.Z   // Relative position of point to startpoint.RelativeTo in z direction
            };
        }

        #endregion
    }
}

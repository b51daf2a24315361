using System;
using Lornevia.CommonAndInterfaces.GeoTransform;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;
using Xunit;

namespace Lornevia.Tests
{
    /// <summary>
    /// Vessel geometry (028 Vessel) and the rules of the GeoTransform math it rests on. World frame:
    /// X north, Y east, Z down; vessel and transducer frames: X forward, Y starboard, Z down.
    /// </summary>
    public class VesselGeometryTests
    {
        private const double Tolerance = 1e-9;

        [Fact]
        public void VesselMatricesPutTransducerAndPingPointsWhereTheOffsetsSay()
        {
            var vessel = new Vessel();
            // Level, heading east, at northing 100 / easting 200.
            vessel.SetVesselPositionRotation(new Vector3(100, 200, 0), Math.PI / 2, 0, 0);
            // Transducer 2 m forward, 1 m to starboard, 3 m down, looking ahead.
            vessel.SetTransducerOffset(new Vector3(2, 1, 3), 0, 0);
            // Array 0.5 m forward of the vessel origin, turned 90 degrees to starboard.
            vessel.SetArrayInstallationData(new OffsetAndRotation
            {
                Offset = new Offset { X = 0.5, Y = 0, Z = 0 },
                Rotation = new Rotation { AroundX = 0, AroundY = 0, AroundZ = Math.PI / 2 }
            });

            // Heading east: forward is east and starboard is south.
            AssertPoint(100, 200, 0, vessel.VesselMatrix, 0, 0, 0);
            AssertPoint(99, 202, 3, vessel.Transducer2WorldMatrix, 0, 0, 0);
            AssertPoint(99, 212, 3, vessel.Transducer2WorldMatrix, 10, 0, 0);
            AssertPoint(10, 0, 0, vessel.World2TransducerMatrix, 99, 212, 3);
            // 10 m along the array's axis is 10 m to starboard of the array, so south of the vessel.
            AssertPoint(90, 200.5, 0, vessel.Ping2WorldMatrix, 10, 0, 0);
            Assert.Equal(Math.PI / 2, vessel.TransducerInstallationBearing, 9);
            Assert.Equal(0, vessel.TransducerInstallationPitch, 9);

            // Bow up by 0.1 rad: the transducer swings up and forward with the hull ...
            double c = Math.Cos(0.1);
            double s = Math.Sin(0.1);
            vessel.SetVesselPositionRotation(new Vector3(100, 200, 0), Math.PI / 2, 0.1, 0);
            double originEast = 200 + 2 * c + 3 * s;
            double originDown = -2 * s + 3 * c;
            AssertPoint(99, originEast, originDown, vessel.Transducer2WorldMatrix, 0, 0, 0);
            AssertPoint(99, originEast + 10 * c, originDown - 10 * s, vessel.Transducer2WorldMatrix, 10, 0, 0);
            // ... while the levelled frames keep the same origins and the heading but stay horizontal.
            AssertPoint(99, originEast, originDown, vessel.HorizontalTransducer2WorldMatrix, 0, 0, 0);
            AssertPoint(99, originEast + 10, originDown, vessel.HorizontalTransducer2WorldMatrix, 10, 0, 0);
            AssertPoint(99, originEast, originDown + 5, vessel.HorizontalTransducer2WorldMatrix, 0, 0, 5);
            AssertPoint(10, 0, 0, vessel.World2HorizontalTransducerMatrix, 99, originEast + 10, originDown);
            AssertPoint(100, 210, 0, vessel.HorizontalVessel2WorldMatrix, 10, 0, 0);
            AssertPoint(10, 0, 0, vessel.World2HorizontalVesselMatrix, 100, 210, 0);
        }

        [Fact]
        public void TransmitDirectionIsTheArraysZAxisInTheVesselFrame()
        {
            var vessel = new Vessel();
            // The array tilted 0.3 rad about Y: its X axis points up, so its Z axis points down and forward.
            vessel.SetArrayInstallationData(new OffsetAndRotation
            {
                Offset = new Offset { X = 1, Y = 2, Z = 3 },
                Rotation = new Rotation { AroundX = 0, AroundY = 0.3, AroundZ = 0 }
            });

            AssertVector(Math.Sin(0.3), 0, Math.Cos(0.3), vessel.TransducerInstalledTransmitDirection);
        }

        [Fact]
        public void AttitudeSignsAndQuaternionOrderMatchTheMatrices()
        {
            // Heading turns the bow to starboard, pitch lifts the bow, roll lowers the starboard side.
            AssertVector(0, 1, 0, Vector3.TransformCoordinate(Vector3.UnitX, new HPR(Math.PI / 2, 0, 0).AsMatrix()));
            AssertVector(Math.Cos(0.3), 0, -Math.Sin(0.3), Vector3.TransformCoordinate(Vector3.UnitX, new HPR(0, 0.3, 0).AsMatrix()));
            AssertVector(0, Math.Cos(0.3), Math.Sin(0.3), Vector3.TransformCoordinate(Vector3.UnitY, new HPR(0, 0, 0.3).AsMatrix()));

            // A quaternion product, like a matrix product, applies its left factor first.
            var roll = (Quaternion)Quaternion.RotationAxis(Vector3.UnitX, 0.4);
            var heading = (Quaternion)Quaternion.RotationAxis(Vector3.UnitZ, 1.1);
            var v = new Vector3(1, 2, 3);
            var byMatrices = Vector3.TransformCoordinate(v, (Matrix)Matrix.RotationX(0.4) * (Matrix)Matrix.RotationZ(1.1));
            var byQuaternions = Vector3.Transform(v, roll * heading);
            AssertVector(byMatrices.X, byMatrices.Y, byMatrices.Z, byQuaternions);
        }

        [Fact]
        public void InvertDecomposeAndRotationBetweenUndoWhatWasBuilt()
        {
            IQuaternion rotation = Quaternion.RotationAxis(new Vector3(1, 2, 3), 0.7);
            var m = Matrix.AffineTransformation(2, rotation, new Vector3(1, -2, 3));
            var p = new Vector3(4, 5, -6);
            AssertVector(4, 5, -6, Vector3.TransformCoordinate(Vector3.TransformCoordinate(p, m), Matrix.Invert(m)));

            IVector3 scale;
            IQuaternion decomposedRotation;
            IVector3 translation;
            Assert.True(((Matrix)m).Decompose(out scale, out decomposedRotation, out translation));
            AssertVector(2, 2, 2, scale);
            AssertVector(1, -2, 3, translation);
            var expected = Vector3.Transform(p, rotation);
            AssertVector(expected.X, expected.Y, expected.Z, Vector3.Transform(p, decomposedRotation));
            Assert.False(((Matrix)Matrix.AffineTransformation(0, rotation, translation)).Decompose(out scale, out decomposedRotation, out translation));

            // Turns one direction onto another, including the parallel (level) and opposite cases.
            var tilted = new Vector3(0.2, -0.3, 0.9);
            double length = Math.Sqrt(0.04 + 0.09 + 0.81);
            AssertVector(0, 0, length, Vector3.Transform(tilted, Quaternion.RotationBetween(tilted, Vector3.UnitZ)));
            Assert.True(Quaternion.RotationBetween(Vector3.UnitZ, new Vector3(0, 0, 2)).IsIdentity);
            AssertVector(0, 0, -1, Vector3.Transform(Vector3.UnitZ, Quaternion.RotationBetween(Vector3.UnitZ, new Vector3(0, 0, -1))));
        }

        [Fact]
        public void InstallationBearingAndTiltAreTheRotationsAboutZAndY()
        {
            var installation = InstallationMatrixHelper.OffsetAndRotationToMatrix4(new OffsetAndRotation
            {
                Offset = new Offset { X = 1, Y = 2, Z = 3 },
                Rotation = new Rotation { AroundX = 0.3, AroundY = 0.2, AroundZ = -1.0 }
            });

            double bearing;
            double tilt;
            InstallationMatrixHelper.GetTransducerBearingAndTilt(installation, out bearing, out tilt);
            Assert.Equal(-1.0, bearing, 9);
            Assert.Equal(0.2, tilt, 9);
            AssertPoint(1, 2, 3, installation, 0, 0, 0);
        }

        private static void AssertPoint(double x, double y, double z, IMatrix matrix, double px, double py, double pz)
        {
            AssertVector(x, y, z, Vector3.TransformCoordinate(new Vector3(px, py, pz), matrix));
        }

        private static void AssertVector(double x, double y, double z, IVector3 actual)
        {
            Assert.True(Math.Abs(x - actual.X) < Tolerance && Math.Abs(y - actual.Y) < Tolerance && Math.Abs(z - actual.Z) < Tolerance,
                string.Format("expected ({0}, {1}, {2}), got ({3}, {4}, {5})", x, y, z, actual.X, actual.Y, actual.Z));
        }
    }
}

using System;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Lornevia.CommonAndInterfaces.TopsideApiDataTypes.PhysicalConfiguration;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// Turns an installation record (offset in metres, rotation in radians) into the matrix that
    /// takes points from the installed unit's frame into the vessel frame, and back into angles.
    /// </summary>
    public static class InstallationMatrixHelper
    {
        /// <summary>
        /// Rotation about X, then about Y, then about Z, then the offset.
        /// </summary>
        public static IMatrix OffsetAndRotationToMatrix4(OffsetAndRotation offsetAndRotation)
        {
            var rotation = offsetAndRotation.Rotation;
            var offset = offsetAndRotation.Offset;
            return (Matrix)Matrix.RotationX(rotation.AroundX) * (Matrix)Matrix.RotationY(rotation.AroundY)
                   * (Matrix)Matrix.RotationZ(rotation.AroundZ) * (Matrix)Matrix.Translation(offset.X, offset.Y, offset.Z);
        }

        /// <summary>
        /// The direction of the unit's X axis in the vessel frame, as bearing (from X towards Y)
        /// and tilt (positive upwards, Z being down), in radians. For a matrix from
        /// OffsetAndRotationToMatrix4 these are the rotations about Z and about Y.
        /// </summary>
        public static void GetTransducerBearingAndTilt(IMatrix matrix, out double bearing, out double tilt)
        {
            var m = (Matrix)matrix;
            bearing = Math.Atan2(m.M12, m.M11);
            tilt = Math.Atan2(-m.M13, Math.Sqrt(m.M11 * m.M11 + m.M12 * m.M12));
        }
    }
}

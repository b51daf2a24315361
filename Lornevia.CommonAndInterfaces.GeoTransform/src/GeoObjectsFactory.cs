/*
 * Hands out the GeoTransform value types and the map projection through their ManagedInterfaces
 * interfaces. It is exported to the composition container under IGeoObjectsFactory, so importers
 * get it without naming the concrete types. Most members construct one value directly. The
 * rotation overloads build through HPR or Quaternion and then Matrix. CreateMapProjection wraps a
 * fresh EquiRectangularMapProjection in MapProjection and leaves its Center at the default value
 * for the caller to set. Project combines a worldViewProjection transform with a viewport mapping.
 */
using System.ComponentModel.Composition;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    /// <summary>
    /// Creates the GeoTransform vectors, quaternions, matrices, vessels and map projections behind
    /// their ManagedInterfaces interfaces.
    /// </summary>
    [Export(typeof(IGeoObjectsFactory))]
    public class GeoObjectsFactory : IGeoObjectsFactory
    {
        public IVector3 CreateNewVector3()
        {
            return new Vector3();
        }

        public IVector3 CreateNewVector3(double value)
        {
            // Fills all three components with the same value, so CreateNewVector3(1) gives (1, 1,
            // 1).
            return new Vector3(value, value, value);
        }

        public IVector3 CreateNewVector3(double x, double y, double z)
        {
            return new Vector3(x, y, z);
        }

        public IVector4 CreateNewVector4()
        {
            return new Vector4();
        }

        public IQuaternion CreateNewQuaternion()
        {
            return new Quaternion();
        }

        public IMatrix CreateNewMatrix()
        {
            return new Matrix();
        }

        public IMatrix CreateNewMatrix(double[] values)
        {
            return new Matrix(values);
        }

        public IMatrix CreateNewMatrix(IMatrix original)
        {
            return (Matrix)original;
        }

        public IMatrix CreateNewRotationMatrix(double roll, double tilt, double yaw)
        {
            // The arguments are reordered into HPR's heading, pitch, roll order: yaw becomes
            // heading and tilt becomes pitch, and AsMatrix then applies roll first.
            return new HPR(yaw, tilt, roll).AsMatrix();
        }

        public IMatrix CreateNewRotationMatrix(IVector3 axis, double angle)
        {
            return Matrix.RotationAxis(axis, angle);
        }

        public IMatrix CreateNewRotationMatrix(IVector3 v1, IVector3 v2)
        {
            return Matrix.RotationQuaternion(Quaternion.RotationBetween(v1, v2));
        }

        public IMatrix CreateNewRotationMatrix(IQuaternion q)
        {
            return Matrix.RotationQuaternion(q);
        }

        public IMatrix CreateNewTranslationMatrix(double x, double y, double z)
        {
            return Matrix.Translation(x, y, z);
        }

        public IVessel CreateVessel()
        {
            return new Vessel();
        }

        public IMapProjection CreateMapProjection()
        {
            return new MapProjection(new EquiRectangularMapProjection());
        }

        /// <summary>
        /// Transforms the vector into clip space and maps X and Y from -1..1 onto the viewport
        /// (Y downwards) and Z from 0..1 onto minZ..maxZ.
        /// </summary>
        public void Project(ref IVector3 vector,
                double x, double y,
                double width, double height,
                double minZ, double maxZ,
                ref IMatrix worldViewProjection,
                out IVector3 result)
        {
            IVector3 v = Vector3.TransformCoordinate(vector, worldViewProjection);
            // Example: a clip-space X of 0 lands at x + width / 2, a Y of 1 lands on the top edge
            // y, and a Z of 0.5 with minZ 0 and maxZ 1 gives 0.5.
            result = new Vector3((1 + v.X) * 0.5 * width + x, (1 - v.Y) * 0.5 * height + y, v.Z * (maxZ - minZ) + minZ);
        }
    }
}

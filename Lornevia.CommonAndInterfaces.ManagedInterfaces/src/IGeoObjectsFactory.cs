/*
 * Creates vectors, quaternions, matrices, a vessel and a map projection, and hands each back only
 * as its interface type.
 */
namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public interface IGeoObjectsFactory
    {
        IVector3 CreateNewVector3();
        IVector3 CreateNewVector3(double value);
        IVector3 CreateNewVector3(double x, double y, double z);
        IVector4 CreateNewVector4();
        IQuaternion CreateNewQuaternion();
        IMatrix CreateNewMatrix();
        IMatrix CreateNewMatrix(double[] values);
        IMatrix CreateNewMatrix(IMatrix original);
        /// <summary>
        /// Builds a rotation from roll, tilt and yaw; the implementation sets the angle unit.
        /// </summary>
        IMatrix CreateNewRotationMatrix(double roll, double tilt, double yaw);
        IMatrix CreateNewRotationMatrix(IVector3 axis, double angle);
        /// <summary>
        /// Builds a rotation from two vectors rather than from an axis and an angle.
        /// </summary>
        IMatrix CreateNewRotationMatrix(IVector3 v1, IVector3 v2);
        IMatrix CreateNewRotationMatrix(IQuaternion q);
        IMatrix CreateNewTranslationMatrix(double x, double y, double z);
        IVessel CreateVessel();
        IMapProjection CreateMapProjection();
        /// <summary>
        /// Projects a vector into a viewport given by x, y, width, height and a min/max depth,
        /// using a world-view-projection matrix. The vector and matrix are passed by ref and the
        /// projected vector comes back in result.
        /// </summary>
        void Project(ref IVector3 vector, 
                double x, double y,
                double width, double height,
                double minZ, double maxZ,
                ref IMatrix worldViewProjection,
                out IVector3 result);
    }
}

namespace Lornevia.CommonAndInterfaces.GeoTransform
{
    public static class HprExtensions
    {
        /// <summary>
        /// The attitude as a rotation matrix: roll about X first, then pitch about Y, then
        /// heading about Z.
        /// </summary>
        public static Matrix AsMatrix(this HPR hpr)
        {
            return (Matrix)Matrix.RotationX(hpr.Roll) * (Matrix)Matrix.RotationY(hpr.Pitch) * (Matrix)Matrix.RotationZ(hpr.Heading);
        }
    }
}

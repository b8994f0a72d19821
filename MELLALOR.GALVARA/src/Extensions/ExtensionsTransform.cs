using Rhino.Geometry;

using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsTransform
    {
        /// <summary>
        /// Builds a frame whose rows are the unit X, derived Y and unit Z axes; the translation
        /// column takes the origin off first, so a point maps to its coordinates in the frame. The
        /// axes are not re-orthogonalised, so xAxis and zAxis must already be perpendicular for the
        /// rows to form a rotation.
        /// </summary>
        public static Transform From(Rhino.Geometry.Point3d origin, Rhino.Geometry.Vector3d xAxis, Rhino.Geometry.Vector3d zAxis)
        {
            var xAxisUnit = xAxis.Normalized();
            var zAxisUnit = zAxis.Normalized();

            // Calculate the third orthogonal basis vector (Y-axis)
            var crossZX = zAxisUnit.Cross(xAxisUnit).Normalized();

            return new Transform
            {
                M00 = xAxisUnit.X, 
                M01 = xAxisUnit.Y,
                M02 = xAxisUnit.Z,

                M10 = crossZX.X,
                M11 = crossZX.Y,
                M12 = crossZX.Z,

                M20 = zAxisUnit.X, 
                M21 = zAxisUnit.Y,
                M22 = zAxisUnit.Z,

                M03 = -xAxisUnit.Dot(origin.ToVector3d()),
                M13 = -crossZX.Dot(origin.ToVector3d()),
                M23 = -zAxisUnit.Dot(origin.ToVector3d())
            };
        }
    }
}

/*
 * Gives the oriented planes that the beam components build their boxes on. A line maps to its
 * start point and direction. Vertical directions go to GetColumnPlane; others get an X axis along
 * the direction and a horizontal Y axis. In both cases the plane is then turned by rotation
 * radians about its X axis.
 */
using Rhino.Geometry;
using System.Linq;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.GH
{
    /// <summary>
    /// Extension methods for grasshopper plugin.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Extracts the beam/column oriented plane from line orientaion only.
        /// </summary>
        public static Plane GetBeamPlane(this Line line, double rotation = 0)
        {
            return line.From.GetBeamPlane(line.Direction, rotation);
        }

        public static bool IsColumn(this Point3d origin, Vector3d direction)
        {
            // IsParallelTo returns 1 or -1 for the same or the opposite direction within 0.001
            // radians, so upward and downward lines both count. The origin is not used.
            return direction.IsParallelTo(Vector3d.ZAxis, 0.001) != 0;
        }

        /// <summary>
        /// "Gets beam plane."
        /// </summary>
        /// <param name="origin">Line start point.</param>
        /// <param name="direction">direction of the line.</param>
        public static Plane GetBeamPlane(this Point3d origin, Vector3d direction, double rotation = 0)
        {

            if (origin.IsColumn(direction))
            {
                return origin.GetColumnPlane(direction, rotation);
            }

            // for beams calculate plane normal to XZ vertical plane.
            var xAxis = direction.Normalized();
            // Z cross X is horizontal. For direction (1,0,0), Y is (0,1,0), which leaves the plane
            // normal pointing up.
            var yAxis = Vector3d.CrossProduct(Vector3d.ZAxis, xAxis).Normalized();
            var plane = new Plane(origin, xAxis, yAxis);
            plane.Rotate(rotation, xAxis);
            return plane;
        }

        public static Plane GetColumnPlane(this Point3d origin, Vector3d direction, double rotation = 0)
        {
            // The two branches flip the cross sign so that both vertical senses get the same Y
            // axis. For (0,0,1), -X cross Z is (0,1,0), and for (0,0,-1), X cross -Z is also
            // (0,1,0).
            if (direction.Z >= 0)
            {

                var xAxis = direction.Normalized();
                var zAxis = Vector3d.CrossProduct(-Vector3d.XAxis, xAxis).Normalized();
                var plane = new Plane(origin, xAxis, zAxis);
                plane.Rotate(rotation, xAxis);
                return plane;
            }
            else
            {

                var xAxis = direction.Normalized();
                var zAxis = Vector3d.CrossProduct(Vector3d.XAxis, xAxis).Normalized();
                var plane = new Plane(origin, xAxis, zAxis);
                plane.Rotate(rotation, xAxis);
                return plane;
            }
        }


    }
}

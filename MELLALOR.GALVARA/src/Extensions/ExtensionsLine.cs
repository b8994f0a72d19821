/*
 * Extension methods on Rhino lines answer segment questions: where two lines meet, whether they
 * share an endpoint, and whether a point or a rectangle lies on or is crossed by a segment. Both
 * line-line intersections ask Rhino for the closest parameters on each line. They accept the hit
 * only when the two closest points lie within tolerance. When Rhino reports no solution, they fall
 * back to testing other's endpoints against this segment, which projects with NearestPointOnLine
 * and compares squared distances.
 */
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using MELLALOR.GALVARA.Euclidean;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsLine
    {
        /// <summary>
        /// Passes false, so both lines count as infinite and the point can lie past either segment.
        /// On a false result the point is still the closest point on this line.
        /// </summary>
        public static (bool, Point3d) Intersection(this Line line, Line other, double tolerance)
        {
            double rootLine, rootOther;
            bool success = Rhino.Geometry.Intersect.Intersection.LineLine(line, other, out rootLine, out rootOther, tolerance, false);
            // The fallback tests the finite segment even here. It returns the first of other's
            // endpoints found on it, else Point3d.Unset.
            if (success)
            {
                Point3d intPoint = line.PointAt(rootLine);
                Point3d otherPoint = other.PointAt(rootOther);
                bool isIntersecting = ExtensionsPoint3d.IsCloseEnough(intPoint, otherPoint, tolerance);
                if (isIntersecting)
                {
                    return (true, intPoint);
                }
                else
                {
                    return (false, intPoint);
                }
            }
            else
            {
                // Check if segments are partially colinear
                if (IsPointOnLine(line.From, line.To, other.From, tolerance)) return (true, other.From);
                else if (IsPointOnLine(line.From, line.To, other.To, tolerance)) return (true, other.To);
                else return (false, Point3d.Unset);
            }
        }
        /// <summary>
        /// Passes true, keeping both parameters within the segments. Example: (0,0,0)-(1,0,0)
        /// against (2,1,0)-(2,-1,0) gives closest points (1,0,0) and (2,0,0), one unit apart, so
        /// tolerance 0.1 yields (false, (1,0,0)).
        /// </summary>
        public static (bool, Point3d) IntersectionBetween(this Line line, Line other, double tolerance)
        {
            double rootLine,rootOther;
            bool success = Rhino.Geometry.Intersect.Intersection.LineLine(line, other, out rootLine,out rootOther, tolerance, true);
            if (success)
            {
                Point3d intPoint = line.PointAt(rootLine);
                Point3d otherPoint = other.PointAt(rootOther);
                bool isIntersecting = ExtensionsPoint3d.IsCloseEnough(intPoint, otherPoint, tolerance);
                if (isIntersecting)
                {
                    return (true, intPoint);
                }
                else
                {
                    return (false, intPoint);
                }
            }
            else
            {
                // Check if segments are partially colinear
                if (IsPointOnLine(line.From, line.To, other.From, tolerance)) return (true, other.From);
                else if (IsPointOnLine(line.From, line.To, other.To, tolerance)) return (true, other.To);
                else return (false, Point3d.Unset);
            }

        }

        /// <summary>
        /// True when any of the four endpoint pairings is within tolerance, so the direction of
        /// either line does not matter; segments that touch only mid-span are not joined.
        /// </summary>
        public static bool AreJoined(this Line line, Line other, double tolerance)
        {
            if (ExtensionsPoint3d.IsCloseEnough(line.From, other.From, tolerance)) return true;
            else if (ExtensionsPoint3d.IsCloseEnough(line.From, other.To, tolerance)) return true;
            else if (ExtensionsPoint3d.IsCloseEnough(line.To, other.From, tolerance)) return true;
            else if (ExtensionsPoint3d.IsCloseEnough(line.To, other.To, tolerance)) return true;
            else return false;
        }
        /// <summary>
        /// t is the position along the segment, 0 at From and 1 at To, and values outside that
        /// range clamp to the nearer endpoint. Example: From (0,0,0), To (10,0,0) and point (4,3,0)
        /// give d = 40, squared length 100, t = 0.4, so the result is (4,0,0); point (-2,1,0) gives
        /// t = -0.2 and returns From.
        /// </summary>
        public static Point3d NearestPointOnLine(this Line line, Point3d point)
        {
            var pointVector = point - line.From;
            var lineVector = line.To - line.From;

            double lineSqLength = lineVector.SquareLength;
            double d = ExtensionsVector3d.Dot(pointVector, lineVector);
            double t = d / lineSqLength;

            if (t < 0)
                return line.From;

            if (t > 1)
                return line.To;
            else
            {

                return line.From + (lineVector * t);
            }
        }
        /// <summary>
        /// Squared distances avoid a square root; a point exactly tolerance away counts as on the
        /// line.
        /// </summary>
        public static bool IsPointOnLine(this Line line, Point3d testPoint, double tolerance)
        {
            Point3d nearest = line.NearestPointOnLine(testPoint);
            double dist = nearest.DistanceToSquared(testPoint);
            return dist <= (tolerance * tolerance);
        }
        public static bool IsPointOnLine(Point3d lineStart, Point3d lineEnd, Point3d testPoint,  double tolerance)
        {
            return IsPointOnLine(new Line(lineStart,lineEnd), testPoint, tolerance);
        }
        /// <summary>
        /// Intersects the infinite line with the rectangle's plane and keeps the parameter only if
        /// it lies within 0 to 1 widened by tolerance, which is measured in parameter units, not
        /// length. It then requires the point to be within tolerance of the rectangle including its
        /// interior. Every branch returns the point at the found parameter, even when the bool is
        /// false.
        /// </summary>
        public static (bool, Point3d) IntersectionBetween(this Line line, Rectangle3d rectangle, double tolerance)
        {
            // Get the intersection parameter on the line
            bool success = Rhino.Geometry.Intersect.Intersection.LinePlane(line, rectangle.Plane, out double rootLine);

            // Check if the parameter is within the segment's bounds
            if (rootLine + tolerance >= -0.000001 && rootLine - tolerance <= 1.00001)
            {
                Point3d intPoint = line.PointAt(rootLine);

                // Check if the intersection point is inside the rectangle
                var closestPoint = rectangle.ClosestPoint(intPoint, true);
                double distanceToRectangle = intPoint.DistanceTo(closestPoint);

                if (distanceToRectangle <= tolerance)
                {
                    return (true, intPoint);
                }
                else
                {
                    return (false, intPoint);
                }
            }
            else
            {
                Point3d intPoint = line.PointAt(rootLine);
                return (false, intPoint);
            }
        }

    }

}

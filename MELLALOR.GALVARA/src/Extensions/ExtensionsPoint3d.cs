/*
 * Geometry helpers for 3D points: tolerance comparison, bounding extremes and averages, float and
 * 2D conversions, vector products, polygon normals, coplanarity, a frame from points, oriented
 * bounding boxes and tolerance-based deduplication. IsCloseEnough is the shared closeness test
 * that the line helpers and GetUniquePoints call. The oriented box averages the points, builds
 * their covariance, takes its eigenvectors from Math.NET as axes, and then measures the points
 * along those axes.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsPoint3d
    {
        /// <summary>
        /// Comparing squared distance with squared tolerance avoids a square root; a distance of
        /// exactly tolerance counts as close.
        /// </summary>
        public static bool IsAlmostEqualTo(this Point3d p, Point3d v, double tolerance)
        {
            return p.DistanceToSquared(v) <= (tolerance * tolerance);
        }
        public static bool IsCloseEnough(this Point3d p, Point3d v, double tolerance) => p.IsAlmostEqualTo(v, tolerance);


        /// <summary>
        /// Unlike the 2D version, this throws ArgumentException on an empty list. For other input
        /// it seeds from element 0 and keeps each axis's minimum independently.
        /// </summary>
        public static Point3d Min(this IReadOnlyList<Point3d> vectors)
        {
            if (vectors.Count == 0)
                throw new ArgumentException("Point collection is empty. Cannot define min bounding point.");

            double minX = vectors[0].X;
            double minY = vectors[0].Y;
            double minZ = vectors[0].Z;

            for (int i = 1; i < vectors.Count; i++)
            {
                minX = vectors[i].X < minX ? vectors[i].X : minX;
                minY = vectors[i].Y < minY ? vectors[i].Y : minY;
                minZ = vectors[i].Z < minZ ? vectors[i].Z : minZ;
            }

            return new Point3d(minX, minY, minZ);
        }
        public static Point3d Max(this IReadOnlyList<Point3d> vectors)
        {
            if (vectors.Count == 0)
                throw new ArgumentException("Point collection is empty. Cannot define max bounding point.");

            double maxX = vectors[0].X;
            double maxY = vectors[0].Y;
            double maxZ = vectors[0].Z;

            for (int i = 1; i < vectors.Count; i++)
            {
                maxX = vectors[i].X > maxX ? vectors[i].X : maxX;
                maxY = vectors[i].Y > maxY ? vectors[i].Y : maxY;
                maxZ = vectors[i].Z > maxZ ? vectors[i].Z : maxZ;
            }

            return new Point3d(maxX, maxY, maxZ);
        }
        /// <summary>
        /// The collection overload does not throw: an empty input leaves every coordinate at
        /// double.MaxValue, and Max leaves double.MinValue.
        /// </summary>
        public static Point3d Min(this IReadOnlyCollection<Point3d> vectors)
        {
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;

            foreach (Point3d point in vectors)
            {
                minX = point.X < minX ? point.X : minX;
                minY = point.Y < minY ? point.Y : minY;
                minZ = point.Z < minZ ? point.Z : minZ;
            }

            return new Point3d(minX, minY, minZ);
        }
        public static Point3d Max(this IReadOnlyCollection<Point3d> vectors)
        {
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            foreach (Point3d point in vectors)
            {
                maxX = point.X > maxX ? point.X : maxX;
                maxY = point.Y > maxY ? point.Y : maxY;
                maxZ = point.Z > maxZ ? point.Z : maxZ;
            }

            return new Point3d(maxX, maxY, maxZ);
        }

        /// <summary>
        /// Empty input divides by a zero count and yields NaN coordinates.
        /// </summary>
        public static Point3d Average(this IReadOnlyList<Point3d> vectors)
        {
            double sumX = 0;
            double sumY = 0;
            double sumZ = 0;


            for (int i = 0; i < vectors.Count; i++)
            {
                sumX += vectors[i].X;
                sumY += vectors[i].Y;
                sumZ += vectors[i].Z;
            }

            double averageX = sumX / vectors.Count;
            double averageY = sumY / vectors.Count;
            double averageZ = sumZ / vectors.Count;

            return new Point3d(averageX, averageY, averageZ);
        }
        public static Point3d Average(this IReadOnlyCollection<Point3d> vectors)
        {
            double sumX = 0;
            double sumY = 0;
            double sumZ = 0;

            foreach (Point3d p in vectors)
            {
                sumX += p.X;
                sumY += p.Y;
                sumZ += p.Z;
            }

            double averageX = sumX / vectors.Count;
            double averageY = sumY / vectors.Count;
            double averageZ = sumZ / vectors.Count;

            return new Point3d(averageX, averageY, averageZ);
        }

        public static Vector3d ToVector3d(this Point3d point) => new Vector3d(point.X, point.Y, point.Z);
        /// <summary>
        /// Because the parameter is IReadOnlyList, Min and Max resolve to the list overloads, so an
        /// empty list throws. The collection overload below would instead build a box running from
        /// MaxValue to MinValue.
        /// </summary>
        public static BoundingBox BoundingBox(this IReadOnlyList<Point3d> vectors)
        {
            Point3d min = Min(vectors);
            Point3d max = Max(vectors);
            return new BoundingBox(min, max);
        }
        public static BoundingBox BoundingBox(this IReadOnlyCollection<Point3d> vectors)
        {
            Point3d min = Min(vectors);
            Point3d max = Max(vectors);
            return new BoundingBox(min, max);
        }
        /// <summary>
        /// Math.Round defaults to banker's rounding, so with digits 0, 2.5 becomes 2 and 3.5
        /// becomes 4.
        /// </summary>
        public static Point3d Rounded(this Point3d vector, int digits = 0) => new Point3d(Math.Round(vector.X, digits), Math.Round(vector.Y, digits), Math.Round(vector.Z, digits));
        public static Point2d ToPoint2d(this Point3d vector2) => new Point2d(vector2.X, vector2.Y);
        /// <summary>
        /// Casting to float keeps about seven significant digits, so large coordinates lose
        /// precision.
        /// </summary>
        public static Point2f ToPoint2f(this Point3d vector2) => new Point2f((float)vector2.X, (float)vector2.Y);
        public static Point3f ToPoint3f(this Point3d vector2) => new Point3f((float)vector2.X, (float)vector2.Y, (float)vector2.Z);
        public static Vector3f ToVector3f(this Point3d point) => new Vector3f((float)point.X, (float)point.Y, (float)point.Z);
        public static Vector2f ToVector2f(this Point3d point) => new Vector2f((float)point.X, (float)point.Y);
        /// <summary>
        /// CrossProduct and Cross compute the same vector.
        /// </summary>
        public static Vector3d CrossProduct(this Point3d a, Point3d b) => Vector3d.CrossProduct(a.ToVector3d(), b.ToVector3d());
        public static Vector3d Cross(this Point3d a, Point3d b) => Vector3d.CrossProduct(a.ToVector3d(), b.ToVector3d());
        public static double DotProduct(this Point3d a, Point3d b) => a.Dot(b);
        public static double Dot(this Point3d left, Point3d right)
        {
            return left.X * right.X +
                   left.Y * right.Y +
                   left.Z * right.Z;
        }
        /// <summary>
        /// Newell's method: each edge, including the closing edge from the last point back to the
        /// first via the modulo, adds to a sum whose length for a planar polygon is twice its area.
        /// Example: (0,0,0), (1,0,0), (1,1,0), (0,1,0) give Z = 2 from the edge (1,1,0) to (0,1,0).
        /// A counter-clockwise loop seen from +Z therefore normalises to (0,0,1), and reversing the
        /// order flips it.
        /// </summary>
        public static Vector3d Normal(this IReadOnlyList<Point3d> vectors)
        {
            Vector3d avgNormal = new Vector3d();

            for (int i = 0; i < vectors.Count; i++)
            {
                var start = vectors[i];
                var end = vectors[(i + 1) % vectors.Count];

                avgNormal.X += (start.Y - end.Y) * (start.Z + end.Z);
                avgNormal.Y += (start.Z - end.Z) * (start.X + end.X);
                avgNormal.Z += (start.X - end.X) * (start.Y + end.Y);
            }

            return avgNormal.Normalized();
        }

        /// <summary>
        /// Every point is tested against the plane of the first three. If those three are
        /// collinear, the first later point off line ab takes the third one's place. The tolerance
        /// bounds a volume-like triple product, not a distance, so it scales with point spacing.
        /// </summary>
        public static bool AreCoplanar(this IReadOnlyList<Point3d> points, double tolerance)
        {
            if (points.Count < 3) return true;  // For less than 3 points, we assume they are coplanar.

            // Initial vectors for the first triangle.
            var a = points[0];
            var b = points[1];
            var c = points[2];

            Vector3d ab = b - a;
            Vector3d ac = c - a;
            // Example: (0,0,0), (1,0,0), (2,0,0), (0,1,0), (0,0,1) give a tiny ab × ac, so ac
            // becomes (0,1,0). IsTiny uses Rhino's default threshold.
            for (int i = 3; i < points.Count && ab.Cross(ac).IsTiny(); i++) ac = points[i] - a;

            // Testing starts at index 3 even when one of those points became ac, in which case it
            // scores zero. Continuing the example, (0,0,1) gives (1,0,0) · ((0,1,0) × (0,0,1)) =
            // 1, so any tolerance below 1 returns false.
            for (int i = 3; i < points.Count; i++)
            {
                var d = points[i];
                Vector3d ad = d - a;

                double tripleProduct = ab.Dot(ac.Cross(ad));

                if (Math.Abs(tripleProduct) > tolerance)
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Uses a strict less-than, so a triple product exactly equal to tolerance fails here but
        /// passes the list version.
        /// </summary>
        public static bool AreCoplanar(Point3d a, Point3d b, Point3d c, Point3d d, double tolerance)
        {
            Vector3d ab = b - a;
            Vector3d ac = c - a;
            Vector3d ad = d - a;

            double tripleProduct = ab.TripleProduct(ac, ad);

            return Math.Abs(tripleProduct) < tolerance;
        }

        /// <summary>
        /// Computes a · (b × c), the signed volume spanned by the three position vectors; the cross
        /// result is turned back into a Point3d to reuse Dot.
        /// </summary>
        public static double TripleProduct(this Point3d a, Point3d b, Point3d c)
        {
            return a.Dot(ExtensionsVector3d.ToPoint3d(b.Cross(c)));
        }

        /// <summary>
        /// Builds a frame at points[0] with X along the first edge. The loop takes the first later
        /// point whose direction from points[1] has |dot| below 0.999999 with X, about 0.08 degrees
        /// from parallel. If none qualifies, the last tried direction is kept, and with only two
        /// points it stays zero. Vector3d.Multiply of two vectors is their dot product.
        /// </summary>
        internal static Transform ToTransform(this IList<Point3d> points)
        {
            Vector3d X = (points[1] - points[0]).Normalized();
            Vector3d direction = new Vector3d();

            for (int i = 2; i < points.Count; i++)
            {
                direction = (points[i] - points[1]).Normalized();
                double dot = Vector3d.Multiply(direction, X);
                if (dot is > -0.999999 and < 0.999999)
                {
                    break;
                }
            }
            Vector3d normal = Vector3d.CrossProduct(direction, X);
            return ExtensionsTransform.From(points[0], X, normal);
        }
        /// <summary>
        /// Best-fit box: eigenvectors of the point covariance give the axes, and the extents along
        /// each axis set the box size. The box is centred on the middle of the extents along each
        /// axis, so it encloses every point.
        /// </summary>
        public static Box GetOrientatedBox(this IReadOnlyList<Point3d> points)
        {
            // Centring on the average makes the summed products a covariance, and the division by
            // points.Count below gives the population form. Only the nine entries M00 to M22 of
            // each product are accumulated.
            Point3d average = points.Average();
            Transform covar = new Transform();

            for (int i = 0; i < points.Count; i++)
            {
                Vector3d p = points[i] - average;
                Transform outer = p.VectorTransposeTranform(p);

                covar.M00 += outer.M00;
                covar.M01 += outer.M01;
                covar.M02 += outer.M02;
                covar.M10 += outer.M10;
                covar.M11 += outer.M11;
                covar.M12 += outer.M12;
                covar.M20 += outer.M20;
                covar.M21 += outer.M21;
                covar.M22 += outer.M22;
            }
            covar.M00 = covar.M00 / points.Count;
            covar.M01 = covar.M01 / points.Count;
            covar.M02 = covar.M02 / points.Count;
            covar.M10 = covar.M10 / points.Count;
            covar.M11 = covar.M11 / points.Count;
            covar.M12 = covar.M12 / points.Count;
            covar.M20 = covar.M20 / points.Count;
            covar.M21 = covar.M21 / points.Count;
            covar.M22 = covar.M22 / points.Count;

            // The covariance is symmetric, which the Symmetricity.Symmetric hint passed to Evd
            // relies on.
            MathNet.Numerics.LinearAlgebra.Matrix<double> covariance = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfArray(new double[,]
{
    { covar.M00, covar.M01, covar.M02 },
    { covar.M10, covar.M11, covar.M12 },
    { covar.M20, covar.M21, covar.M22 }
});




            //Eigen

            MathNet.Numerics.LinearAlgebra.Matrix<double> eigenvector = covariance.Evd(MathNet.Numerics.LinearAlgebra.Symmetricity.Symmetric).EigenVectors.Transpose();

            // Math.NET returns eigenvectors as columns, so after the transpose each row is one
            // axis.
            Vector3d cX = new Vector3d(eigenvector[0, 0], eigenvector[0, 1], eigenvector[0, 2]);
            Vector3d cY = new Vector3d(eigenvector[1, 0], eigenvector[1, 1], eigenvector[1, 2]);
            Vector3d cZ = new Vector3d(eigenvector[2, 0], eigenvector[2, 1], eigenvector[2, 2]);


            
            // Extents are projections of the raw, uncentred points onto each axis. They are seeded
            // with MaxValue and MinValue so that the first point sets both bounds.
            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            double minZ = double.MaxValue;
            double maxZ = double.MinValue;
            for (int i = 0; i < points.Count; i++)
            {
                double proj = 0;
                //x-v
                proj = cX.Dot(points[i].ToVector3d());
                if (minX > proj)
                    minX = proj;
                if (maxX < proj)
                    maxX = proj;

                //y-v2
                proj = cY.Dot(points[i].ToVector3d());
                if (minY > proj)
                    minY = proj;
                if (maxY < proj)
                    maxY = proj;

                //z-v3
                proj = cZ.Dot(points[i].ToVector3d());
                if (minZ > proj)
                    minZ = proj;
                if (maxZ < proj)
                    maxZ = proj;



            }

            Interval x = new Interval(minX, maxX);
            Interval y = new Interval(minY, maxY);
            Interval z = new Interval(minZ, maxZ);

            // n serves as the plane's Y direction; Rhino's Plane constructor keeps cX as X and
            // projects the second vector to be orthogonal to it.
            Vector3d n = cZ.Cross(cX).Normalized();

            // Because the axes are orthonormal, summing each axis times its extent midpoint
            // rebuilds the world-space centre. E.g. projections from 2 to 6 on cX give midpoint 4
            // and a half-width interval of -2 to 2 below.
            Point3d center = Point3d.Origin + cX * x.Mid + cY * y.Mid + cZ * z.Mid;
            Rhino.Geometry.Plane plane = new Rhino.Geometry.Plane(center, cX, n);

            Interval ux = new Interval(x.Length / -2.0, x.Length / 2.0);
            Interval uy = new Interval(y.Length / -2.0, y.Length / 2.0);
            Interval uz = new Interval(z.Length / -2.0, z.Length / 2.0);
            Rhino.Geometry.Box box = new Rhino.Geometry.Box(plane, ux, uy, uz);

            return box;
        }

        /// <summary>
        /// Same box construction using the given plane's axes. The plane's origin is ignored, and
        /// the box is centred on the middle of the extents.
        /// </summary>
        public static Box GetOrientatedBox(this IReadOnlyList<Point3d> points, Plane planeInput)
        {
            // With Plane.WorldXY the result matches the axis-aligned bounding box of the points.
            Vector3d cX = planeInput.XAxis;
            Vector3d cY = planeInput.YAxis;
            Vector3d cZ = planeInput.ZAxis;



            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;
            double minZ = double.MaxValue;
            double maxZ = double.MinValue;
            for (int i = 0; i < points.Count; i++)
            {
                double proj = 0;
                //x-v
                proj = cX.Dot(points[i].ToVector3d());
                if (minX > proj)
                    minX = proj;
                if (maxX < proj)
                    maxX = proj;

                //y-v2
                proj = cY.Dot(points[i].ToVector3d());
                if (minY > proj)
                    minY = proj;
                if (maxY < proj)
                    maxY = proj;

                //z-v3
                proj = cZ.Dot(points[i].ToVector3d());
                if (minZ > proj)
                    minZ = proj;
                if (maxZ < proj)
                    maxZ = proj;



            }

            Interval x = new Interval(minX, maxX);
            Interval y = new Interval(minY, maxY);
            Interval z = new Interval(minZ, maxZ);

            Vector3d n = cZ.Cross(cX).Normalized();

            Point3d center = Point3d.Origin + cX * x.Mid + cY * y.Mid + cZ * z.Mid;
            Rhino.Geometry.Plane plane = new Rhino.Geometry.Plane(center, cX, n);

            Interval ux = new Interval(x.Length / -2.0, x.Length / 2.0);
            Interval uy = new Interval(y.Length / -2.0, y.Length / 2.0);
            Interval uz = new Interval(z.Length / -2.0, z.Length / 2.0);
            Rhino.Geometry.Box box = new Rhino.Geometry.Box(plane, ux, uy, uz);


            return box;

        }
        /// <summary>
        /// Keeps the first point of each cluster and drops any later point within tolerance of a
        /// kept one, so the result depends on input order. Checking every kept point makes this
        /// quadratic. Example with tolerance 1 on the X axis: 0, 0.8, 1.6 keeps 0 and 1.6, since
        /// 0.8 is near 0 but 1.6 is not.
        /// </summary>
        public static List<Point3d> GetUniquePoints(this IEnumerable<Point3d> points, double tolerance)
        {
            List<Point3d> uniquePoints = new List<Point3d>();

            foreach (Point3d point in points)
            {
                bool unique = true;
                foreach (Point3d uniquePoint in uniquePoints)
                {
                    if (point.IsCloseEnough(uniquePoint, tolerance))
                    {
                        unique = false;
                        break;
                    }
                }

                if (unique)
                    uniquePoints.Add(point);
            }

            return uniquePoints;
        }
    }
}

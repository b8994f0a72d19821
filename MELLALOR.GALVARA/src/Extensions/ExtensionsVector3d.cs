/*
 * Extension helpers for Rhino double-precision 3D vectors: per-axis aggregates and bounding boxes,
 * products, a polygon normal, coplanarity tests, normalisation, float conversions, and an
 * outer-product transform. Several helpers build on each other; for example, BoundingBox uses Min
 * and Max, and AreCoplanar uses Cross, Dot and TripleProduct.
 */
using Clipper;

using Rhino.Geometry;

using System;
using System.Collections.Generic;
#nullable enable
namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsVector3d
    {
        /// <summary>
        /// The list overloads seed from element 0 and throw on an empty list. The collection
        /// overloads seed with double.MaxValue and MinValue instead.
        /// </summary>
        public static Vector3d Min(this IReadOnlyList<Vector3d> vectors)
        {
            var minX = vectors[0].X;
            var minY = vectors[0].Y;
            var minZ = vectors[0].Z;
            for (int i = 1; i < vectors.Count; i++)
            {
                minX = vectors[i].X < minX ? vectors[i].X : minX;
                minY = vectors[i].Y < minY ? vectors[i].Y : minY;
                minZ = vectors[i].Z < minZ ? vectors[i].Z : minZ;
            }

            return new Vector3d(minX, minY, minZ);
        }

        public static Vector3d Max(this IReadOnlyList<Vector3d> vectors)
        {
            var maxX = vectors[0].X;
            var maxY = vectors[0].Y;
            var maxZ = vectors[0].Z;
            for (int i = 1; i < vectors.Count; i++)
            {
                maxX = vectors[i].X > maxX ? vectors[i].X : maxX;
                maxY = vectors[i].Y > maxY ? vectors[i].Y : maxY;
                maxZ = vectors[i].Z > maxZ ? vectors[i].Z : maxZ;
            }

            return new Vector3d(maxX, maxY, maxZ);
        }

        public static Vector3d Min(this IReadOnlyCollection<Vector3d> vectors)
        {
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var minZ = double.MaxValue;
            foreach (var vector in vectors)
            {
                minX = vector.X < minX ? vector.X : minX;
                minY = vector.Y < minY ? vector.Y : minY;
                minZ = vector.Z < minZ ? vector.Z : minZ;
            }

            return new Vector3d(minX, minY, minZ);
        }

        public static Vector3d Max(this IReadOnlyCollection<Vector3d> vectors)
        {
            var maxX = double.MinValue;
            var maxY = double.MinValue;
            var maxZ = double.MinValue;
            foreach (var vector in vectors)
            {
                maxX = vector.X > maxX ? vector.X : maxX;
                maxY = vector.Y > maxY ? vector.Y : maxY;
                maxZ = vector.Z > maxZ ? vector.Z : maxZ;
            }

            return new Vector3d(maxX, maxY, maxZ);
        }

        public static Vector3d Average(this IReadOnlyList<Vector3d> vectors)
        {
            var sumX = 0.0;
            var sumY = 0.0;
            var sumZ = 0.0;
            for (int i = 0; i < vectors.Count; i++)
            {
                sumX += vectors[i].X;
                sumY += vectors[i].Y;
                sumZ += vectors[i].Z;
            }

            var avgX = sumX / vectors.Count;
            var avgY = sumY / vectors.Count;
            var avgZ = sumZ / vectors.Count;

            return new Vector3d(avgX, avgY, avgZ);
        }

        public static Vector3d Average(this IReadOnlyCollection<Vector3d> vectors)
        {
            var sumX = 0.0;
            var sumY = 0.0;
            var sumZ = 0.0;
            foreach (var vector in vectors)
            {
                sumX += vector.X;
                sumY += vector.Y;
                sumZ += vector.Z;
            }

            var avgX = sumX / vectors.Count;
            var avgY = sumY / vectors.Count;
            var avgZ = sumZ / vectors.Count;

            return new Vector3d(avgX, avgY, avgZ);
        }

        /// <summary>
        /// The corners are the per-axis minimum and maximum. An empty collection yields a minimum
        /// of MaxValue and a maximum of MinValue, which is a box whose min exceeds its max.
        /// </summary>
        public static BoundingBox BoundingBox(this IReadOnlyList<Vector3d> vectors)
        {
            var min = vectors.Min();
            var max = vectors.Max();

            return new BoundingBox(min.ToPoint3d(), max.ToPoint3d());
        }

        public static BoundingBox BoundingBox(this IReadOnlyCollection<Vector3d> vectors)
        {
            var min = vectors.Min();
            var max = vectors.Max();

            return new BoundingBox(min.ToPoint3d(), max.ToPoint3d());
        }

        public static Vector3d Rounded(this Vector3d vector, int digits) => new Vector3d(Math.Round(vector.X, digits), Math.Round(vector.Y, digits), Math.Round(vector.Z, digits));

        public static Point3d ToPoint3d(this Vector3d vector) => new Point3d(vector.X, vector.Y, vector.Z);


        public static Vector3d CrossProduct(this Vector3d a, Vector3d b) => Vector3d.CrossProduct(a, b);
        /// <see cref="Vector3d.CrossProduct(Vector3d, Vector3d)"/>
        public static Vector3d Cross(this Vector3d a, Vector3d b) => Vector3d.CrossProduct(a, b);

        /// <summary>
        /// Newell's method sums one term per edge, wrapping the last point to the first. The sum's
        /// length is twice the polygon area, and normalising keeps only the direction, which
        /// follows the winding. For the square (0,0,0),(1,0,0),(1,1,0),(0,1,0), only the edge from
        /// (1,1) to (0,1) contributes, giving Z=(1-0)(1+1)=2, which normalises to (0,0,1).
        /// </summary>
        public static Vector3d NormalFromPlanarWoundPoints(this IReadOnlyList<Vector3d> vectors)
        {
            Vector3d vector = default;

            for (int i = 0; i < vectors.Count; i++)
            {
                var current = vectors[i];
                var next = vectors[(i + 1) % vectors.Count];

                vector.X += (current.Y - next.Y) * (current.Z + next.Z);
                vector.Y += (current.Z - next.Z) * (current.X + next.X);
                vector.Z += (current.X - next.X) * (current.Y + next.Y);
            }

            return vector.Normalized();
        }

        public static bool AreCoplanar(this IReadOnlyList<Vector3d> points, double tolerance)
        {
            if (points.Count < 3)
                return true; // Three or fewer points are always coplanar

            // The first three points define the reference plane. If they are collinear, ab×ac is
            // zero and would pass every point, so c moves on to the first point off line ab.
            Vector3d a = points[0];
            Vector3d b = points[1];
            Vector3d c = points[2];

            Vector3d ab = b - a;
            Vector3d ac = c - a;
            for (int i = 3; i < points.Count && ab.Cross(ac).IsTiny(); i++) ac = points[i] - a;

            // The scalar triple product is six times the volume of the tetrahedron a, b, c, p. The
            // tolerance is therefore a volume-scaled bound, not a distance, and grows with the
            // size of the input. A value exactly equal to tolerance still passes.
            for (int i = 3; i < points.Count; i++)
            {
                Vector3d p = points[i];
                Vector3d ap = p - a;

                double result = ab.Dot(ac.Cross(ap));

                if (Math.Abs(result) > tolerance)
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Uses the same triple product, but compares strictly with &lt;, so a value equal to
        /// tolerance fails here. For example, with a at the origin, b=(1,0,0), c=(0,1,0) and
        /// d=(0,0,0.5), the product is 0.5, so the points are not coplanar at tolerance 0.1.
        /// </summary>
        public static bool AreCoplanar(Vector3d a, Vector3d b, Vector3d c, Vector3d d, double tolerance)
        {
            var ab = b - a;
            var ac = c - a;
            var ad = d - a;

            var triple = TripleProduct(ab, ac, ad);

            return Math.Abs(triple) < tolerance;
        }

        public static double TripleProduct(this Vector3d a, Vector3d b, Vector3d c)
        {
            return a.Dot(b.Cross(c));
        }

        public static double DotProduct(this Vector3d a, Vector3d b) => a.Dot(b);

        public static double Dot(this Vector3d left, Vector3d right)
        {
            return
                left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        /// <summary>
        /// A zero vector gives an infinite inverse and NaN components.
        /// </summary>
        public static Vector3d Normalized(this Vector3d v)
        {
            var inv = 1d / v.Length;
            return
                new Vector3d(inv * v.X,
                             inv * v.Y,
                             inv * v.Z);

        }
        /// <summary>
        /// These conversions drop Z or cast to float, losing precision beyond about seven
        /// significant digits.
        /// </summary>
        public static Point2d ToPoint2d(this Vector3d vector2) => new(vector2.X, vector2.Y);
        public static Point2f ToPoint2f(this Vector3d vector2) => new((float)vector2.X, (float)vector2.Y);
        public static Point3f ToPoint3f(this Vector3d vector2) => new((float)vector2.X, (float)vector2.Y, (float)vector2.Z);
        public static Vector3f ToVector3f(this Vector3d point) => new Vector3f((float)point.X, (float)point.Y, (float)point.Z);

        public static Vector2f ToVector2f(this Vector3d point) => new Vector2f((float)point.X, (float)point.Y);
        /// <summary>
        /// Fills the 3×3 block with the outer product vector·transposeᵀ. Every other entry,
        /// including M33, keeps the struct default of zero. For example, (1,2,0) and (0,1,0) set
        /// M01=1 and M11=2.
        /// </summary>
        internal static Transform VectorTransposeTranform(this Vector3d vector, Vector3d transpose)
        {

            return new Transform
            {
                M00 = vector.X * transpose.X,
                M01 = vector.X * transpose.Y,
                M02 = vector.X * transpose.Z,

                M10 = vector.Y * transpose.X,
                M11 = vector.Y * transpose.Y,
                M12 = vector.Y * transpose.Z,

                M20 = vector.Z * transpose.X,
                M21 = vector.Z * transpose.Y,
                M22 = vector.Z * transpose.Z,
            };
        }

        /// <see cref="Vector3d.VectorAngle(Vector3d, Vector3d)"/>
        public static double AngleTo(this Vector3d a, Vector3d b) => Vector3d.VectorAngle(a, b);
    }
}

/*
 * Single-precision counterparts of the Vector3d helpers: per-axis min, max and average, bounding
 * boxes, products, normalisation and conversions to double types. The list overloads read element
 * 0 first, while the collection overloads start from float.MaxValue or float.MinValue.
 */
using System.Collections.Generic;

using Rhino.Geometry;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsVector3f
    {
        /// <summary>
        /// An empty list throws on vectors[0]. The collection overload below instead returns
        /// float.MaxValue components for an empty input.
        /// </summary>
        public static Vector3f Min(this IReadOnlyList<Vector3f> vectors)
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

            return new Vector3f(minX, minY, minZ);
        }

        public static Vector3f Max(this IReadOnlyList<Vector3f> vectors)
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

            return new Vector3f(maxX, maxY, maxZ);
        }

        public static Vector3f Min(this IReadOnlyCollection<Vector3f> vectors)
        {
            var minX = float.MaxValue;
            var minY = float.MaxValue;
            var minZ = float.MaxValue;
            foreach (var vector in vectors)
            {
                minX = vector.X < minX ? vector.X : minX;
                minY = vector.Y < minY ? vector.Y : minY;
                minZ = vector.Z < minZ ? vector.Z : minZ;
            }

            return new Vector3f(minX, minY, minZ);
        }

        public static Vector3f Max(this IReadOnlyCollection<Vector3f> vectors)
        {
            var maxX = float.MinValue;
            var maxY = float.MinValue;
            var maxZ = float.MinValue;
            foreach (var vector in vectors)
            {
                maxX = vector.X > maxX ? vector.X : maxX;
                maxY = vector.Y > maxY ? vector.Y : maxY;
                maxZ = vector.Z > maxZ ? vector.Z : maxZ;
            }

            return new Vector3f(maxX, maxY, maxZ);
        }

        /// <summary>
        /// Sums are kept in float, so long lists or widely spread values lose precision before the
        /// division. An empty input gives 0/0, which is NaN.
        /// </summary>
        public static Vector3f Avarege(this IReadOnlyList<Vector3f> vectors)
        {
            var sumX = 0.0f;
            var sumY = 0.0f;
            var sumZ = 0.0f;
            for (int i = 0; i < vectors.Count; i++)
            {
                sumX += vectors[i].X;
                sumY += vectors[i].Y;
                sumZ += vectors[i].Z;
            }

            var avgX = sumX / vectors.Count;
            var avgY = sumY / vectors.Count;
            var avgZ = sumZ / vectors.Count;

            return new Vector3f(avgX, avgY, avgZ);
        }

        public static Vector3f Avarege(this IReadOnlyCollection<Vector3f> vectors)
        {
            var sumX = 0.0f;
            var sumY = 0.0f;
            var sumZ = 0.0f;
            foreach (var vector in vectors)
            {
                sumX += vector.X;
                sumY += vector.Y;
                sumZ += vector.Z;
            }

            var avgX = sumX / vectors.Count;
            var avgY = sumY / vectors.Count;
            var avgZ = sumZ / vectors.Count;

            return new Vector3f(avgX, avgY, avgZ);
        }

        /// <summary>
        /// Min and Max stay in float and are widened to Point3d only for the box corners. For an
        /// empty collection, the min corner exceeds the max corner.
        /// </summary>
        public static BoundingBox BoundingBox(this IReadOnlyList<Vector3f> vectors)
        {
            var min = vectors.Min();
            var max = vectors.Max();

            return new BoundingBox(min.ToPoint3d(), max.ToPoint3d());
        }

        public static BoundingBox BoundingBox(this IReadOnlyCollection<Vector3f> vectors)
        {
            var min = vectors.Min();
            var max = vectors.Max();

            return new BoundingBox(min.ToPoint3d(), max.ToPoint3d());
        }

        public static Point3d ToPoint3d(this Vector3f vector) => new Point3d(vector.X, vector.Y, vector.Z);

        public static Vector3f CrossProduct(this Vector3f a, Vector3f b) => Vector3f.CrossProduct(a, b);
        public static Vector3f Cross(this Vector3f a, Vector3f b) => Vector3f.CrossProduct(a, b);
        public static double DotProduct(this Vector3f a, Vector3f b) => a.Dot(b);

        /// <summary>
        /// The products and sum are computed in float precision and only widened to double on
        /// return.
        /// </summary>
        public static double Dot(this Vector3f left, Vector3f right)
        {
            return
                left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        /// <summary>
        /// A zero vector divides by a length of 0, so the components become NaN.
        /// </summary>
        public static Vector3f Normalized(this Vector3f v)
        {
            var inv = 1f / v.Length;
            return
                new Vector3f(inv * v.X,
                             inv * v.Y,
                             inv * v.Z);

        }
        /// <summary>
        /// ToPoint2d, ToPoint2f and ToVector2d all drop Z.
        /// </summary>
        public static Point2d ToPoint2d(this Vector3f vector2) => new(vector2.X, vector2.Y);
        public static Point2f ToPoint2f(this Vector3f vector2) => new(vector2.X, vector2.Y);
        public static Vector3d ToVector3d(this Vector3f point) => new Vector3d(point.X, point.Y, point.Z);

        public static Vector2d ToVector2d(this Vector3f point) => new Vector2d(point.X, point.Y);
    }
}

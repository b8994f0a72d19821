/*
 * Extension helpers for Rhino 2D vectors: per-axis min, max and average over lists or collections,
 * conversion to integer Clipper paths, normalisation, dot and cross products, and angle and
 * parallel tests. The list overloads index from element 0, while the collection overloads
 * enumerate and start from sentinel values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Clipper;

using Rhino.Geometry;

#nullable enable

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsVector2d
    {
        /// <summary>
        /// Min and max are taken per axis, so the result need not be any input: (1,5) and (3,2)
        /// give (1,2). This list overload reads vectors[0] first, so an empty list throws.
        /// </summary>
        public static Vector2d Min(this IReadOnlyList<Vector2d> vectors)
        {
            var minX = vectors[0].X;
            var minY = vectors[0].Y;
            for (int i = 1; i < vectors.Count; i++)
            {
                minX = vectors[i].X < minX ? vectors[i].X : minX;
                minY = vectors[i].Y < minY ? vectors[i].Y : minY;
            }

            return new Vector2d(minX, minY);
        }

        public static Vector2d Max(this IReadOnlyList<Vector2d> vectors)
        {
            var maxX = vectors[0].X;
            var maxY = vectors[0].Y;
            for (int i = 1; i < vectors.Count; i++)
            {
                maxX = vectors[i].X > maxX ? vectors[i].X : maxX;
                maxY = vectors[i].Y > maxY ? vectors[i].Y : maxY;
            }

            return new Vector2d(maxX, maxY);
        }

        /// <summary>
        /// The seed is double.MaxValue, so an empty collection returns (MaxValue, MaxValue) instead
        /// of throwing. Max below mirrors this with MinValue.
        /// </summary>
        public static Vector2d Min(this IReadOnlyCollection<Vector2d> vectors)
        {
            var minX = double.MaxValue;
            var minY = double.MaxValue;
            foreach (var vector in vectors)
            {
                minX = vector.X < minX ? vector.X : minX;
                minY = vector.Y < minY ? vector.Y : minY;
            }

            return new Vector2d(minX, minY);
        }

        public static Vector2d Max(this IReadOnlyCollection<Vector2d> vectors)
        {
            var maxX = double.MinValue;
            var maxY = double.MinValue;
            foreach (var vector in vectors)
            {
                maxX = vector.X > maxX ? vector.X : maxX;
                maxY = vector.Y > maxY ? vector.Y : maxY;
            }

            return new Vector2d(maxX, maxY);
        }

        /// <summary>
        /// An empty input divides 0 by 0 and returns NaN components. The same holds for Avarege.
        /// </summary>
        public static Vector2d Average(this IReadOnlyList<Vector2d> vectors)
        {
            var sumX = 0.0;
            var sumY = 0.0;
            for (int i = 0; i < vectors.Count; i++)
            {
                sumX += vectors[i].X;
                sumY += vectors[i].Y;
            }

            var avgX = sumX / vectors.Count;
            var avgY = sumY / vectors.Count;

            return new Vector2d(avgX, avgY);
        }

        public static Vector2d Avarege(this IReadOnlyCollection<Vector2d> vectors)
        {
            var sumX = 0.0;
            var sumY = 0.0;
            foreach (var vector in vectors)
            {
                sumX += vector.X;
                sumY += vector.Y;
            }

            var avgX = sumX / vectors.Count;
            var avgY = sumY / vectors.Count;

            return new Vector2d(avgX, avgY);
        }

        /// <summary>
        /// Scales by 1,000,000 and rounds to whole units, fixing six decimal places. For example,
        /// (0.1234567, -2) becomes (123457, -2000000). Math.Round uses round-half-to-even by
        /// default.
        /// </summary>
        public static List<IntPoint> ToClipperPath(this IReadOnlyList<Vector2d> vectors)
        {
            var result = new List<IntPoint>(vectors.Count);

            for (int i = 0; i < vectors.Count; ++i)
            {
                var v = vectors[i];
                result.Add(new IntPoint(Math.Round(v.X * 1_000_000),
                                        Math.Round(v.Y * 1_000_000)));
            }

            return result;
        }

        public static List<IntPoint> ToClipperPath(this IReadOnlyCollection<Vector2d> vectors)
        {
            var result = new List<IntPoint>(vectors.Count);

            foreach (var v in vectors)
            {
                result.Add(new IntPoint(Math.Round(v.X * 1_000_000),
                                        Math.Round(v.Y * 1_000_000)));
            }

            return result;
        }

        public static Vector2d Rounded(this Vector2d vector2, int digits) => new Vector2d(Math.Round(vector2.X, digits), Math.Round(vector2.Y, digits));

        /// <summary>
        /// A zero vector gives an inverse of infinity, and 0 × infinity makes both components NaN.
        /// </summary>
        public static Vector2d Normalized(this Vector2d vec)
        {
            var inv = 1d / vec.Length;
            return
                new Vector2d(
                    vec.X * inv,
                    vec.Y * inv);

        }
        /// <summary>
        /// Multiplies by MathHelpers.InverseSqrtFast of the squared length instead of dividing by
        /// Length.
        /// </summary>
        public static Vector2d NormalizedFast(this Vector2d vec)
        {
            var inv = MathHelpers.InverseSqrtFast(vec.X * vec.X + vec.Y * vec.Y);
            return
                new Vector2d(
                    vec.X * inv,
                    vec.Y * inv);

        }
        public static Point2d ToPoint2d(this Vector2d vector) => new(vector.X, vector.Y);

        public static double Dot(this Vector2d left, Vector2d right)
        {
            return
                left.X * right.X + left.Y * right.Y;
        }

        public static double DotProduct(this Vector2d left, Vector2d right) => left.Dot(right);

        /// <summary>
        /// This is the Z component of the 3D cross product, a signed area. It is positive when b
        /// turns counter-clockwise from a, e.g. (1,0)×(0,1)=1. Cross is identical.
        /// </summary>
        public static double CrossProduct(this Vector2d a, Vector2d b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
        public static double Cross(this Vector2d a, Vector2d b)
        {
            return a.X * b.Y - a.Y * b.X;
        }
        /// <summary>
        /// Atan2 of the cross and dot products gives the signed angle in (-π, π]. Taking its
        /// absolute value yields the unsigned angle in [0, π], in radians.
        /// </summary>
        public static double AngleTo(this Vector2d vector, Vector2d other)
        {
            return Math.Abs(Math.Atan2(
                vector.X * other.Y - other.X * vector.Y,
                vector.X * other.X + vector.Y * other.Y)
           );
        }

        /// <summary>
        /// True when the angle is near 0 or near π, so opposite vectors count: (1,0) and (-2,0)
        /// give π and are parallel.
        /// </summary>
        public static bool IsParallelTo(this Vector2d vector, Vector2d other, double angleTolerance = 1e-10)
        {
            var angle = vector.AngleTo(other);

            if (angle < angleTolerance)
                return true;

            return Math.PI - angle < angleTolerance;
        }
    }
}

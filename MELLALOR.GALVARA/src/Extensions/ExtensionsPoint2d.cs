/*
 * Aggregate and conversion helpers for 2D points: component-wise minimum, maximum and average,
 * conversion to Clipper integer paths, and small point-to-vector conversions. Each aggregate has
 * an IReadOnlyList form that indexes and an IReadOnlyCollection form that enumerates. For a
 * List<Point2d>, the compiler picks the IReadOnlyList overload because it is the more specific
 * type.
 */
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsPoint2d
    {
        /// <summary>
        /// Needs at least one point, since it seeds from element 0. The result combines the
        /// smallest X and the smallest Y, which may come from different points; e.g. (1,5) and
        /// (3,2) give (1,2).
        /// </summary>
        public static Point2d Min(this IReadOnlyList<Point2d> vectors)
        {
            double minX = vectors[0].X;
            double minY = vectors[0].Y;


            for (int i = 1; i < vectors.Count; i++)
            {
                minX = vectors[i].X < minX ? vectors[i].X : minX;
                minY = vectors[i].Y < minY ? vectors[i].Y : minY;
            }

            return new Point2d(minX, minY);
        }
        public static Point2d Max(this IReadOnlyList<Point2d> vectors)
        {
            double maxX = vectors[0].X;
            double maxY = vectors[0].Y;

            for (int i = 1; i < vectors.Count; i++)
            {
                maxX = vectors[i].X > maxX ? vectors[i].X : maxX;
                maxY = vectors[i].Y > maxY ? vectors[i].Y : maxY;
            }

            return new Point2d(maxX, maxY);
        }
        /// <summary>
        /// Seeds with double.MaxValue, so an empty collection returns (MaxValue, MaxValue) instead
        /// of failing; the Max below returns MinValue in the same case.
        /// </summary>
        public static Point2d Min(this IReadOnlyCollection<Point2d> vectors)
        {
            double minX = double.MaxValue;
            double minY = double.MaxValue;


            foreach (Point2d point in vectors)
            {
                minX = point.X < minX ? point.X : minX;
                minY = point.Y < minY ? point.Y : minY;
            }

            return new Point2d(minX, minY);
        }
        public static Point2d Max(this IReadOnlyCollection<Point2d> vectors)
        {
            double maxX = double.MinValue;
            double maxY = double.MinValue;

            foreach (Point2d point in vectors)
            {
                maxX = point.X > maxX ? point.X : maxX;
                maxY = point.Y > maxY ? point.Y : maxY;
            }

            return new Point2d(maxX, maxY);
        }
        /// <summary>
        /// An empty list divides 0 by 0, giving NaN coordinates.
        /// </summary>
        public static Point2d Average(this IReadOnlyList<Point2d> vectors)
        {
            double sumX = 0;
            double sumY = 0;


            for (int i = 0; i < vectors.Count; i++)
            {
                sumX += vectors[i].X;
                sumY += vectors[i].Y;
            }

            double averageX = sumX / vectors.Count;
            double averageY = sumY / vectors.Count;

            return new Point2d(averageX, averageY);
        }
        public static Point2d Average(this IReadOnlyCollection<Point2d> vectors)
        {
            double sumX = 0;
            double sumY = 0;

            foreach (Point2d p in vectors)
            {
                sumX += p.X;
                sumY += p.Y;
            }

            double averageX = sumX / vectors.Count;
            double averageY = sumY / vectors.Count;

            return new Point2d(averageX, averageY);
        }
        /// <summary>
        /// Scales by one million and rounds to a whole number, keeping six decimal places; e.g.
        /// (1.2345678, -0.5) becomes (1234568, -500000). Math.Round uses banker's rounding by
        /// default, so exact halves go to the even integer.
        /// </summary>
        public static List<Clipper.IntPoint> ToClipperPath(this IReadOnlyList<Point2d> vectors)
        {
            List<Clipper.IntPoint> points = new List<Clipper.IntPoint>(vectors.Count);
            for (int i = 0; i < vectors.Count; i++)
            {
                Point2d point = vectors[i];

                points.Add(new Clipper.IntPoint(Math.Round(point.X * 1000000), Math.Round(point.Y * 1000000)));
            }
            return points;
        }
        public static List<Clipper.IntPoint> ToClipperPath(this IReadOnlyCollection<Point2d> vectors)
        {
            List<Clipper.IntPoint> points = new List<Clipper.IntPoint>(vectors.Count);
            foreach (Point2d point in vectors)
            {
                points.Add(new Clipper.IntPoint(Math.Round(point.X * 1000000), Math.Round(point.Y * 1000000)));
            }
            return points;
        }
        public static Point3d ToPoint3d(this Point2d vector2) => new Point3d(vector2.X, vector2.Y, 0);
        public static Vector2d ToVector2d(this Point2d vector) => new Vector2d(vector.X, vector.Y);
        public static Vector2d VectorTo(this Point2d vector, Point2d other) => other - vector;
        /// <summary>
        /// Point2d is a struct, so a is a copy and the caller's value is untouched.
        /// </summary>
        public static Point2d ComponentMin(this Point2d a, Point2d b)
        {
            a.X = a.X < b.X ? a.X : b.X;
            a.Y = a.Y < b.Y ? a.Y : b.Y;

            return a;
        }
        public static Point2d ComponentMax(this Point2d a, Point2d b)
        {
            a.X = a.X > b.X ? a.X : b.X;
            a.Y = a.Y > b.Y ? a.Y : b.Y;

            return a;
        }
    }
}

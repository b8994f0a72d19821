/*
 * Represents a 2D triangle with its area, centroid and axis-aligned extents, and cuts it
 * recursively into smaller triangles until each piece fits within a size limit on both axes. Split
 * starts a depth-first recursion that appends leaf triangles to one shared list in the order they
 * are visited. Quad2d also calls SplitRecursive when it cuts a quad into triangles. Width and
 * Heigth are the spans of the vertices' X and Y values, so the limit applies to the bounding box
 * rather than to edge lengths.
 */
using Rhino.Geometry;
using Rhino.Geometry.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Euclidean
{
    public struct Triangle2d : IShape2d
    {
        public Triangle2d(Point2d p1, Point2d p2, Point2d p3)
        {
            P1 = new Point2d(p1.X, p1.Y);
            P2 = new Point2d(p2.X, p2.Y);
            P3 = new Point2d(p3.X, p3.Y);
        }

        public Point2d P1 { get; set; }
        public Point2d P2 { get; set; }
        public Point2d P3 { get; set; }
        public Point2d Mid { get => GetMid(P1, P2, P3); }
        public double Area { get => GetArea(P1, P2, P3); }
        public double Width { get => GetWidth(P1, P2, P3); }
        public double Heigth { get => GetHeigth(P1, P2, P3); }

        /// <summary>
        /// Takes half the product of two edge lengths times the sine of the angle between the edge
        /// vectors p1-p2 and p2-p3. That sine equals the sine of the interior angle at p2, so the
        /// result is never negative. For (0,0),(1,0),(1,1) the dot product is 0 and the angle is
        /// π/2, which gives 0.5.
        /// </summary>
        public static double GetArea(Point2d p1, Point2d p2, Point2d p3)
        {
            var a = p1 - p2;
            var b = p2 - p3;
            var lProduct = a.Length * b.Length;

            // A zero-length edge gives zero area and avoids dividing by zero below.
            if (lProduct == 0.0)
                return 0.0;

            // Rounding can push the cosine just past ±1 for collinear points, where Acos gives NaN.
            return 0.5 * lProduct * Math.Sin(Math.Acos(Math.Clamp(a.DotProduct(b) / lProduct, -1.0, 1.0)));
        }

        public static Point2d GetMid(Point2d p1, Point2d p2, Point2d p3) => (p1 + p2 + p3) / 3.0;

        public static (double Ixx, double Iyy, double Ixy) GetAreaMoments(Point2d p1, Point2d p2, Point2d p3)
        {
            return new Polygon2d(new Point2d[] { p1, p2, p3 }).AreaMoments();
        }

        public static double GetWidth(Point2d p1, Point2d p2, Point2d p3)
        {
            var dx1 = Math.Abs(p1.X - p2.X);
            var dx2 = Math.Abs(p1.X - p3.X);
            var dx3 = Math.Abs(p2.X - p3.X);
            return Math.Max(Math.Max(dx1, dx2), dx3);
        }

        public static double GetHeigth(Point2d p1, Point2d p2, Point2d p3)
        {
            var dy1 = Math.Abs(p1.Y - p2.Y);
            var dy2 = Math.Abs(p1.Y - p3.Y);
            var dy3 = Math.Abs(p2.Y - p3.Y);

            return Math.Max(Math.Max(dy1, dy2), dy3);
        }

        public Point2d[] Points()
        {
            return new Point2d[] { P1, P2, P3 };
        }

        public IShape2d[] Split(double maxSize)
        {
            var shapes = new List<IShape2d>();
            SplitRecursive(shapes, maxSize);
            
            return shapes.ToArray();
        }

        /// <summary>
        /// A piece that fits is added to shapes unchanged; otherwise the triangle is cut and each
        /// piece recurses with the same maxSize.
        /// </summary>
        internal void SplitRecursive(List<IShape2d> shapes, double maxSize)
        {
            if (Width <= maxSize && Heigth <= maxSize)
            {
                shapes.Add(this);
            }
            else
            {
                var mid12 = (P1 + P2) / 2.0;
                var mid23 = (P2 + P3) / 2.0;
                var mid31 = (P3 + P1) / 2.0;

                // When exactly one axis exceeds the limit, the triangle is bisected along its
                // shortest median, the line from a vertex to the midpoint of the opposite edge.
                // For (0,0),(4,0),(0,1) with maxSize 2, the median from P1 (about 2.06) is shorter
                // than 2.24 and 4.03. That gives (0,0),(0,1),(2,0.5), which fits, and
                // (0,0),(4,0),(2,0.5), which is cut again.
                if ((Width <= maxSize && Heigth > maxSize) || (Width > maxSize && Heigth <= maxSize))
                {
                    var distToMid23 = P1.DistanceTo(mid23);
                    var distToMid31 = P2.DistanceTo(mid31);
                    var distToMid12 = P3.DistanceTo(mid12);

                    // On a tie the earlier branch wins, so P1's median is preferred over P2's, and
                    // P2's over P3's.
                    if (distToMid23 <= distToMid31 && distToMid23 <= distToMid12)
                    {
                        var tri1 = new Triangle2d(P1, P3, mid23);
                        var tri2 = new Triangle2d(P1, P2, mid23);

                        tri1.SplitRecursive(shapes, maxSize);
                        tri2.SplitRecursive(shapes, maxSize);
                    }
                    else if (distToMid31 <= distToMid23 && distToMid31 <= distToMid12)
                    {
                        var tri1 = new Triangle2d(P1, P2, mid31);
                        var tri2 = new Triangle2d(P3, P2, mid31);

                        tri1.SplitRecursive(shapes, maxSize);
                        tri2.SplitRecursive(shapes, maxSize);
                    }
                    else if (distToMid12 <= distToMid23 && distToMid12 <= distToMid31)
                    {
                        var tri1 = new Triangle2d(P2, P3, mid12);
                        var tri2 = new Triangle2d(P1, P3, mid12);

                        tri1.SplitRecursive(shapes, maxSize);
                        tri2.SplitRecursive(shapes, maxSize);
                    }
                }
                else
                {
                    // When both axes exceed the limit, the three medians divide the triangle into
                    // six pieces of equal area. Each piece is made of one vertex, the centroid and
                    // an adjacent edge midpoint.
                    var mid = Mid;
                    var tri1 = new Triangle2d(P1, mid, mid12);
                    var tri2 = new Triangle2d(P1, mid, mid31);
                    var tri3 = new Triangle2d(P2, mid, mid12);
                    var tri4 = new Triangle2d(P2, mid, mid23);
                    var tri5 = new Triangle2d(P3, mid, mid23);
                    var tri6 = new Triangle2d(P3, mid, mid31);

                    tri1.SplitRecursive(shapes, maxSize);
                    tri2.SplitRecursive(shapes, maxSize);
                    tri3.SplitRecursive(shapes, maxSize);
                    tri4.SplitRecursive(shapes, maxSize);
                    tri5.SplitRecursive(shapes, maxSize);
                    tri6.SplitRecursive(shapes, maxSize);
                }
            }
        }
    }
}

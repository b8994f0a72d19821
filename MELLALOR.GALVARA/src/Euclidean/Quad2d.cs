using Rhino.Geometry;
using System;
using System.Collections.Generic;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Euclidean
{
    /// <summary>
    /// Quadrilateral with corners in order A, B, C, D; Mid, Area, Width and Heigth are recomputed
    /// from the corners on every read.
    /// </summary>
    public struct Quad2d : IShape2d
    {
        public Point2d A { get; set; }
        public Point2d B { get; set; }
        public Point2d C { get; set; }
        public Point2d D { get; set; }
        public Point2d Mid { get => GetMid(A, B, C, D); }
        public double Area { get => GetArea(A, B, C, D); }
        public double Width { get => GetWidth(A, B, C, D); }
        public double Heigth { get => GetHeigth(A, B, C, D); }

        /// <summary>
        /// Only rejects coincident corners, compared exactly.
        /// </summary>
        public bool IsValid 
        {
            get
            {
                if (A == B) return false;
                if (A == C) return false;
                if (A == D) return false;

                if (B == C) return false;
                if (B == D) return false;

                if (C == D) return false;

                return true;
            }
        }

        public Quad2d(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            A = new Point2d(a.X, a.Y);
            B = new Point2d(b.X, b.Y);
            C = new Point2d(c.X, c.Y);
            D = new Point2d(d.X, d.Y);
        }

        /// <summary>
        /// Splits along diagonal AC and adds two signed triangle areas; a unit square gives 0.5 +
        /// 0.5 = 1. With a reflex corner at B or D, AC runs outside and one triangle is taken off.
        /// </summary>
        public static double GetArea(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            var area1 = (b - a).CrossProduct(c - a) / 2.0;
            var area2 = (d - c).CrossProduct(a - c) / 2.0;

            return Math.Abs(area1 + area2);
        }

        public static (double Ixx, double Iyy, double Ixy) GetAreaMoments(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            return new Polygon2d(new Point2d[] { a, b, c, d }).AreaMoments();
        }

        public static double GetWidth(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            var points = new Point2d[] { a, b, c, d };
            return (points.Max() - points.Min()).X;
        }

        public static double GetHeigth(Point2d a, Point2d b, Point2d c, Point2d d)
        {
            var points = new Point2d[] { a, b, c, d };
            return (points.Max() - points.Min()).Y;
        }

        /// <summary>
        /// maxSize must be positive: a piece is only kept once both its Width and Heigth are at
        /// most maxSize.
        /// </summary>
        public IShape2d[] Split(double maxSize)
        {
            var shapes = new List<IShape2d>();
            SplitRecursive(shapes, maxSize);

            return shapes.ToArray();
        }

        private void SplitRecursive(List<IShape2d> shapes, double maxSize)
        {
            if (Width <= maxSize && Heigth <= maxSize)
            {
                shapes.Add(this);
            }
            else
            {
                var poly = new Polygon2d(new Point2d[] { A, B, C, D });

                // The diagonal midpoints decide the cut: in a convex quad both lie inside, and in
                // a concave one only the diagonal through the reflex corner keeps its midpoint
                // inside.
                var ac = (A + C) / 2.0;
                var bd = (B + D) / 2.0;
                var inside1 = poly.EnclosesPoint(ac);
                var inside2 = poly.EnclosesPoint(bd);

                if (inside1 && inside2)
                {
                    // split to 4 quads
                    var ab = (A + B) / 2.0;
                    var bc = (B + C) / 2.0;
                    var cd = (C + D) / 2.0;
                    var da = (D + A) / 2.0;

                    // Here exactly one of the two checks holds, because the base case has already
                    // excluded both extents fitting.
                    if (Width > maxSize && Heigth > maxSize)
                    {
                        var mid = Mid;

                        // Each quarter spans from the area centroid to two edge midpoints and the
                        // corner between them.
                        var quad1 = new Quad2d(mid, ab, B, bc);
                        var quad2 = new Quad2d(mid, bc, C, cd);
                        var quad3 = new Quad2d(mid, cd, D, da);
                        var quad4 = new Quad2d(mid, da, A, ab);

                        quad1.SplitRecursive(shapes, maxSize);
                        quad2.SplitRecursive(shapes, maxSize);
                        quad3.SplitRecursive(shapes, maxSize);
                        quad4.SplitRecursive(shapes, maxSize);
                    }

                    // split to 2 quads with horisontal or vertical cut
                    if ((Width <= maxSize && Heigth > maxSize) || (Width > maxSize && Heigth <= maxSize))
                    {
                        // Lengths of the two lines joining opposite edge midpoints; the cut
                        // follows the shorter one. For A(0,0) B(4,0) C(4,1) D(0,1), ab-cd is 1 and
                        // bc-da is 4, so the 4-wide side is halved.
                        var abToCd = ab.DistanceTo(cd);
                        var bcToDa = bc.DistanceTo(da);

                        if (abToCd <= bcToDa)
                        {
                            // horisontal arrnagement
                            var quad1 = new Quad2d(B, C, cd, ab);
                            var quad2 = new Quad2d(A, ab, cd, D);

                            quad1.SplitRecursive(shapes, maxSize);
                            quad2.SplitRecursive(shapes, maxSize);
                        }
                        else
                        {
                            // vertical arrnagement
                            var quad1 = new Quad2d(B, bc, da, A);
                            // Cut along bc-da.
                            var quad2 = new Quad2d(bc, C, D, da);

                            quad1.SplitRecursive(shapes, maxSize);
                            quad2.SplitRecursive(shapes, maxSize);
                        }
                    }
                }
                else
                {
                    if (inside1 && !inside2)
                    {
                        // quad2 is concave with convex part between B and D.
                        // cut the quad to two triangles along line AC
                        var tri1 = new Triangle2d(A, B, C);
                        var tri2 = new Triangle2d(C, D, A);

                        tri1.SplitRecursive(shapes, maxSize);
                        tri2.SplitRecursive(shapes, maxSize);
                    }
                    else
                    {
                        // quad2 is concave with convex part between A and C, or neither midpoint
                        // is inside, as in a crossing quad.
                        // cut the quad to two triangles along line BD
                        var tri1 = new Triangle2d(A, B, D);
                        var tri2 = new Triangle2d(D, B, C);

                        tri1.SplitRecursive(shapes, maxSize);
                        tri2.SplitRecursive(shapes, maxSize);
                    }
                }
            }
        }

        /// <summary>
        /// Centroid of triangles p1p2p3 and p3p4p1 weighted by their signed areas, so a triangle
        /// outside a concave quad is taken off. For a unit square, (2/3, 1/3) and (1/3, 2/3) each
        /// weigh 0.5, giving (0.5, 0.5). A zero total area divides by zero.
        /// </summary>
        public static Point2d GetMid(Point2d p1, Point2d p2, Point2d p3, Point2d p4)
        {
            var triangle1Mid = Triangle2d.GetMid(p1, p2, p3);
            var triangle1Area = (p2 - p1).CrossProduct(p3 - p1) / 2.0;

            var triangle2Mid = Triangle2d.GetMid(p3, p4, p1);
            var triangle2Area = (p4 - p3).CrossProduct(p1 - p3) / 2.0;

            return triangle1Mid * triangle1Area / (triangle1Area + triangle2Area) + 
                   triangle2Mid * triangle2Area / (triangle1Area + triangle2Area);
        }

        public Point2d[] Points()
        {
            return new Point2d[] { A, B, C, D };
        }
    }
}

/*
 * Tests the geometry extension methods on Rhino points, vectors, lines, polylines, meshes, curves,
 * boxes and transforms. Each test builds small shapes by hand, often the shared Square, and
 * compares the results with values worked out on paper. AssertClose is used where trigonometry
 * rules out exact equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELLALOR.GALVARA.Extensions;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class ExtensionsTests
    {
        /// <summary>
        /// The square winds counter-clockwise seen from +Z, so its normal is +Z and the reversed
        /// order gives −Z.
        /// </summary>
        private static readonly Point3d[] Square =
        {
            new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 0), new Point3d(0, 2, 0)
        };

        /// <summary>
        /// A distance below 1e-9 counts as equal; the message shows both points when the check
        /// fails.
        /// </summary>
        private static void AssertClose(Point3d expected, Point3d actual) => Assert.True(expected.DistanceTo(actual) < 1e-9, $"{expected} != {actual}");

        [Fact]
        public void Point_and_vector_lists_give_extremes_averages_normals_and_products()
        {
            var points = new[] { new Point3d(1, 5, -1), new Point3d(-2, 0, 3), new Point3d(4, 1, 1) };
            // Min and Max work per component, so each result mixes coordinates from different
            // points: x from −2 and 4, y from 0 and 5, z from −1 and 3.
            Assert.Equal(new Point3d(-2, 0, -1), points.Min());
            Assert.Equal(new Point3d(4, 5, 3), points.Max());
            // Average: (1 − 2 + 4) / 3 = 1, (5 + 0 + 1) / 3 = 2 and (−1 + 3 + 1) / 3 = 1.
            Assert.Equal(new Point3d(1, 2, 1), points.Average());
            Assert.Equal(new BoundingBox(new Point3d(-2, 0, -1), new Point3d(4, 5, 3)), points.BoundingBox());
            // An empty array has no minimum and throws instead of returning a value.
            Assert.Throws<ArgumentException>(() => new Point3d[0].Min());
            var points2d = new[] { new Point2d(1, 5), new Point2d(-3, 1) };
            Assert.Equal((new Point2d(-3, 1), new Point2d(1, 5), new Point2d(-1, 3)), (points2d.Min(), points2d.Max(), points2d.Average()));
            Assert.Equal(new Vector3d(0, 0, 1), new Vector3d(1, 0, 0).Cross(new Vector3d(0, 1, 0)));
            Assert.Equal(32, new Vector3d(1, 2, 3).Dot(new Vector3d(4, 5, 6)));
            // The triple product of the three unit axes is 1.
            Assert.Equal(1, new Point3d(1, 0, 0).TripleProduct(new Point3d(0, 1, 0), new Point3d(0, 0, 1)));
            // The 2D cross product 0·0 − 1·1 gives −1; the sign shows which way the turn goes.
            Assert.Equal(-1, new Vector2d(0, 1).Cross(new Vector2d(1, 0)));
            Assert.Equal(Math.PI / 2, new Vector2d(0, 1).AngleTo(new Vector2d(1, 0)), 12);
            // Parallel here includes the opposite direction and a different length.
            Assert.True(new Vector2d(1, 1).IsParallelTo(new Vector2d(-2, -2)));

            Assert.Equal(Vector3d.ZAxis, ((IReadOnlyList<Point3d>)Square).Normal());
            Assert.Equal(-Vector3d.ZAxis, ((IReadOnlyList<Point3d>)Square.Reverse().ToArray()).Normal());
            Assert.True(((IReadOnlyList<Point3d>)Square).AreCoplanar(1e-9));
            // A point 0.1 off the plane exceeds the 1e-3 tolerance.
            Assert.False(((IReadOnlyList<Point3d>)Square.Append(new Point3d(1, 1, 0.1)).ToArray()).AreCoplanar(1e-3));
            // Collinear first points: the plane comes from the first point off their line.
            var collinearFirst = new[] { new Vector3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(2, 0, 0), new Vector3d(2, 1, 0), new Vector3d(0, 1, 1) };
            // The fifth point (0, 1, 1) leaves the z = 0 plane that the first four points share,
            // so only the first four are coplanar.
            Assert.False(((IReadOnlyList<Vector3d>)collinearFirst).AreCoplanar(1e-6));
            Assert.True(((IReadOnlyList<Vector3d>)collinearFirst.Take(4).ToArray()).AreCoplanar(1e-6));

            // (2.0001, 0, 0) lies within 0.001 of (2, 0, 0) and the last point repeats the first,
            // so both are dropped and the first points found stay in order.
            var unique = new[] { Square[0], Square[1], new Point3d(2.0001, 0, 0), Square[0] }.GetUniquePoints(0.001);
            Assert.Equal(new[] { Square[0], Square[1] }, unique);

            var path = ((IReadOnlyList<Point2d>)new[] { new Point2d(1.2345678, -2) }).ToClipperPath();
            // Coordinates are scaled by 1e6 and rounded: 1.2345678 becomes 1234567.8, then
            // 1234568.
            Assert.Equal((1234568L, -2000000L), (path[0].X, path[0].Y));
            var vectorPath = ((IReadOnlyList<Vector2d>)new[] { new Vector2d(0.0000004, 3) }).ToClipperPath();
            // 0.0000004 scales to 0.4, which rounds to 0.
            Assert.Equal((0L, 3000000L), (vectorPath[0].X, vectorPath[0].Y));
        }

        [Fact]
        public void GetOrientatedBox_follows_the_spread_of_the_points()
        {
            // A 4 × 2 × 1 block turned 30° about Z.
            var plane = Plane.WorldXY;
            // π / 6 is the 30° turn.
            plane.Rotate(Math.PI / 6, Vector3d.ZAxis);
            var corners = new Box(plane, new Interval(-2, 2), new Interval(-1, 1), new Interval(-0.5, 0.5)).GetCorners();

            // Without a plane the axes are found from the points alone; 4 × 2 × 1 gives a volume
            // of 8.
            var box = ((IReadOnlyList<Point3d>)corners).GetOrientatedBox();

            Assert.Equal(8, box.Volume, 6);
            // The lengths are sorted and rounded because the axis that carries each length is not
            // fixed.
            Assert.Equal(new[] { 1.0, 2, 4 }, new[] { box.X.Length, box.Y.Length, box.Z.Length }.OrderBy(l => l).Select(l => Math.Round(l, 6)));
            Assert.Equal(8, ((IReadOnlyList<Point3d>)corners).GetOrientatedBox(plane).Volume, 6);

            // An uneven set: the box sits on the middle of the extents, not on the mean.
            var uneven = new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(10, 0, 0), new Point3d(0, 2, 1) };
            var fitted = ((IReadOnlyList<Point3d>)uneven).GetOrientatedBox(Plane.WorldXY);
            // The extents run 0..10, 0..2 and 0..1, so the centre is (5, 1, 0.5); the mean would
            // be (2.75, 0.5, 0.25).
            AssertClose(new Point3d(5, 1, 0.5), fitted.Center);
            Assert.All(uneven, p => Assert.True(fitted.Contains(p)));

            // Equal spreads along two axes: the axes stay perpendicular and the box holds every point.
            var octagon = Enumerable.Range(0, 8).Select(i => new Point3d(3 * Math.Cos(i * Math.PI / 4) + 1, 3 * Math.Sin(i * Math.PI / 4) + 2, i % 2 * 0.5)).ToArray();
            var round = ((IReadOnlyList<Point3d>)octagon).GetOrientatedBox();
            Assert.All(octagon, p => Assert.True(round.ClosestPoint(p).DistanceTo(p) < 1e-9));
        }

        [Fact]
        public void Lines_intersect_join_and_hold_points_within_tolerance()
        {
            var line = new Line(new Point3d(0, 0, 0), new Point3d(2, 0, 0));

            Assert.Equal((true, new Point3d(1, 0, 0)), line.Intersection(new Line(new Point3d(1, -1, 0), new Point3d(1, 1, 0)), 1e-6));
            // Intersection treats both lines as unbounded, so it finds x = 3 beyond the segment's
            // end, while IntersectionBetween stays within the segments and fails.
            Assert.Equal((true, new Point3d(3, 0, 0)), line.Intersection(new Line(new Point3d(3, -1, 0), new Point3d(3, 1, 0)), 1e-6));
            Assert.False(line.IntersectionBetween(new Line(new Point3d(3, -1, 0), new Point3d(3, 1, 0)), 1e-6).Item1);
            // The two lines are skew, one at z = 0 and the other at z = 1, so they do not meet.
            Assert.False(line.Intersection(new Line(new Point3d(1, -1, 1), new Point3d(1, 1, 1)), 1e-6).Item1);
            // Parallel lines meet only where an end of the other lies on this one.
            Assert.Equal((true, new Point3d(1, 0, 0)), line.IntersectionBetween(new Line(new Point3d(1, 0, 0), new Point3d(5, 0, 0)), 1e-6));
            // A parallel line offset by 1 gives false together with Point3d.Unset.
            Assert.Equal((false, Point3d.Unset), line.Intersection(new Line(new Point3d(0, 1, 0), new Point3d(2, 1, 0)), 1e-6));

            // The rectangle covers 0..1 in both x and y on the z = 0 plane.
            var rectangle = new Rectangle3d(Plane.WorldXY, 1, 1);
            Assert.Equal((true, new Point3d(0.5, 0.5, 0)), new Line(new Point3d(0.5, 0.5, -1), new Point3d(0.5, 0.5, 1)).IntersectionBetween(rectangle, 1e-6));
            Assert.False(new Line(new Point3d(2, 2, -1), new Point3d(2, 2, 1)).IntersectionBetween(rectangle, 1e-6).Item1);
            // This segment runs from z = 1 to z = 2 and never reaches the plane.
            Assert.False(new Line(new Point3d(0.5, 0.5, 1), new Point3d(0.5, 0.5, 2)).IntersectionBetween(rectangle, 1e-6).Item1);

            // The lines are joined because the other line ends at this line's end (2, 0, 0);
            // ending at the interior point (1, 0, 0) does not count.
            Assert.True(line.AreJoined(new Line(new Point3d(5, 5, 0), new Point3d(2, 0, 0)), 1e-6));
            Assert.False(line.AreJoined(new Line(new Point3d(5, 5, 0), new Point3d(1, 0, 0)), 1e-6));
            // The nearest point is clamped to the segment: points beyond either end map to that
            // end, and (1.5, 1, 0) drops straight down to (1.5, 0, 0).
            Assert.Equal(new Point3d(0, 0, 0), line.NearestPointOnLine(new Point3d(-1, 1, 0)));
            Assert.Equal(new Point3d(2, 0, 0), line.NearestPointOnLine(new Point3d(3, 1, 0)));
            Assert.Equal(new Point3d(1.5, 0, 0), line.NearestPointOnLine(new Point3d(1.5, 1, 0)));
            // A distance of exactly 0.001 is still on the line; 0.002 is not.
            Assert.True(line.IsPointOnLine(new Point3d(1, 0.001, 0), 0.001));
            Assert.False(line.IsPointOnLine(new Point3d(1, 0.002, 0), 0.001));
        }

        [Fact]
        public void Polylines_meshes_and_curves_move_and_measure()
        {
            // Appending the first point closes the polyline.
            var polyline = new Polyline(Square.Append(Square[0]));
            var moved = polyline.GetMoved(new Vector3d(1, 2, 3));
            // (2, 2, 0) + (1, 2, 3) = (3, 4, 3).
            Assert.Equal(new Point3d(3, 4, 3), moved[2]);
            Assert.Equal(new Point3d(1, 2, 3), polyline.GetMoved(new Vector3f(1, 2, 3))[0]);
            Assert.Equal(new Point3d(1, 0, 0), new[] { polyline }.GetMoved(new Vector3d(1, 0, 0))[0][0]);
            Assert.Equal(Vector3d.ZAxis, polyline.Normal());
            // The area's sign depends on the winding, so only its size is checked: 2 × 2 = 4.
            Assert.Equal(4, Math.Abs(polyline.ToPolygon2d(new Plane(new Point3d(5, 5, 0), Vector3d.ZAxis)).Area()), 9);
            // Measured from the plane origin (5, 5, 0), the point (2, 2, 0) becomes (−3, −3).
            Assert.Equal(new Point2d(-3, -3), polyline.ToPolygon2d(new Plane(new Point3d(5, 5, 0), Vector3d.XAxis, Vector3d.YAxis)).Vertices[2]);

            var mesh = new Mesh();
            foreach (var p in Square) mesh.Vertices.Add(p);
            mesh.Faces.AddFace(0, 1, 2, 3);
            // Moving returns a new mesh: its faces are kept, and the original vertex stays at z =
            // 0.
            var movedMesh = mesh.GetMoved(new Vector3d(0, 0, 2));
            Assert.Equal(new Point3f(2, 2, 2), movedMesh.Vertices[2]);
            Assert.Equal(mesh.Faces[0], movedMesh.Faces[0]);
            Assert.Equal(new Point3f(2, 2, 0), mesh.Vertices[2]);

            var polylineCurve = new PolylineCurve(polyline);
            Assert.Equal(polyline.ToArray(), polylineCurve.GetPolyline().ToArray());
            // The perimeter of the square is 4 × 2 = 8, and the next line is the 3–4–5 triangle.
            Assert.Equal(8, polylineCurve.GetLength2(), 9);
            Assert.Equal(5, new LineCurve(new Point3d(0, 0, 0), new Point3d(3, 4, 0)).GetLength2(), 9);
            Assert.Equal(2 * Math.PI, new ArcCurve(new Circle(1)).GetLength2(), 9);
            var halfCircle = new ArcCurve(new Arc(new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(2, 0, 0)));
            // The arc through (0, 0), (1, 1) and (2, 0) is a radius-1 half circle, so its length
            // is π, checked within 1e-3.
            Assert.Equal(Math.PI, halfCircle.GetLength2(), 1e-3);
        }

        [Fact]
        public void Bounding_boxes_and_boxes_give_corners_lengths_containment_and_collision()
        {
            var bounds = new BoundingBox(new Point3d(0, 0, 0), new Point3d(1, 2, 3));
            // The corner order fixes index 1 at (0, 2, 0) and index 7 at (1, 0, 3).
            var corners = bounds.CornersAsVectors();
            Assert.Equal(new Vector3d(0, 2, 0), corners[1]);
            Assert.Equal(new Vector3d(1, 0, 3), corners[7]);
            Assert.Equal((1, 2, 3), (bounds.XLength(), bounds.YLength(), bounds.ZLength()));
            Assert.Equal((new Interval(0, 1), new Interval(0, 2), new Interval(0, 3)), (bounds.XInterval(), bounds.YInterval(), bounds.ZInterval()));
            Assert.True(bounds.Contains(new Box(bounds)));
            // A box reaching z = 4 is not contained, because the bounds stop at z = 3.
            Assert.False(bounds.Contains(new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 2), new Interval(0, 4))));
            Assert.True(bounds.DoCollideWith(new BoundingBox(new Point3d(0.5, 1, 1), new Point3d(4, 4, 4)), 0.001));
            // Touching at x = 1 counts as a collision; a 0.0005 gap is within tolerance and a
            // 0.002 gap is not.
            Assert.True(bounds.DoCollideWith(new BoundingBox(new Point3d(1, 0, 0), new Point3d(4, 4, 4)), 0.001));
            Assert.True(bounds.DoCollideWith(new BoundingBox(new Point3d(1.0005, 0, 0), new Point3d(4, 4, 4)), 0.001));
            Assert.False(bounds.DoCollideWith(new BoundingBox(new Point3d(1.002, 0, 0), new Point3d(4, 4, 4)), 0.001));

            var box = new Box(Plane.WorldXY, new Interval(-1, 1), new Interval(0, 3), new Interval(2, 6));
            // Each length is the span of its interval: 2, 3 and 4.
            Assert.Equal((2, 3, 4), (box.XLength(), box.YLength(), box.ZLength()));

            var transform = ExtensionsTransform.From(new Point3d(1, 2, 3), new Vector3d(2, 0, 0), new Vector3d(0, 0, 5));
            // The frame sits at (1, 2, 3) with axes along world X and Z, so (1, 1, 1) maps to (0,
            // −1, −2); the lengths 2 and 5 do not scale the result.
            Assert.Equal(new Point3d(0, -1, -2), transform * new Point3d(1, 1, 1));
            // With X along world Y and Z along Z, the frame's Y axis is Z × X = (−1, 0, 0), so
            // world (0, 1, 0) maps to (1, 0, 0) and (−1, 0, 0) maps to (0, 1, 0).
            var turned = ExtensionsTransform.From(Point3d.Origin, new Vector3d(0, 1, 0), new Vector3d(0, 0, 1));
            AssertClose(new Point3d(1, 0, 0), turned * new Point3d(0, 1, 0));
            AssertClose(new Point3d(0, 1, 0), turned * new Point3d(-1, 0, 0));
        }
    }
}

/*
 * Tests a planar polygon in 3D: removal of duplicate points, area, perimeter, normal and lines on
 * a sloped square, cloning and JSON round trips, and the errors for points off the plane or for
 * crossing edges.
 */
using System;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;
using MELLALOR.GALVARA.Utility;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class PlanarPolygon3dTests
    {
        /// <summary>
        /// The square is sloped: its far edge sits at z = 2, so the sides are 2 and √8 long.
        /// </summary>
        private static readonly Point3d[] Square =
        {
            new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 2), new Point3d(0, 2, 2)
        };

        [Fact]
        public void A_sloped_square_drops_duplicates_and_gives_area_length_normal_and_lines()
        {
            // The repeated second point and the closing copy of the first are removed, leaving
            // four points.
            var points = new[] { Square[0], Square[1], Square[1], Square[2], Square[3], Square[0] };
            var polygon = new PlanarPolygon3d(points, 1e-6);

            Assert.Equal(Square, polygon.Points);
            Assert.Equal(2 * Math.Sqrt(8), polygon.Area(), 9);
            // The perimeter is 2 + 2 + √8 + √8.
            Assert.Equal(4 + 2 * Math.Sqrt(8), polygon.Length(), 9);
            // (2, 0, 0) × (0, 2, 2) = (0, −4, 4), which normalizes to (0, −1, 1) / √2.
            var normal = new Vector3d(0, -1, 1) / Math.Sqrt(2);
            Assert.True((polygon.Normal - normal).Length < 1e-9);
            Assert.Equal(4, polygon.Lines.Count);
            // The last line wraps from the fourth point back to the first.
            Assert.Equal(new Line(Square[3], Square[0]), polygon.Lines[3]);
            // Polyline has as many points as the input array (six), while Points holds four.
            Assert.Equal(points.Length, polygon.Polyline.Count);

            var clone = (PlanarPolygon3d)polygon.Clone();
            Assert.NotSame(polygon, clone);
            Assert.Equal(Square, clone.Points);
            // The JSON round trip is checked both with and without type names.
            foreach (var typeNames in new[] { false, true })
            {
                var copy = JsonHelper.FromJson<PlanarPolygon3d>(polygon.ToJsonText(typeNames), typeNames);
                Assert.Equal(Square, copy.ToArray());
                Assert.Equal(polygon.Area(), copy.Area(), 9);
            }

            // A polygon loaded from JSON has tolerance 0, which rounding would fail: its clone is not rechecked.
            var tilted = new Plane(new Point3d(0.1, 0.2, 0.3), new Vector3d(1, 0.3, 0.7), new Vector3d(-0.2, 1, 0.4));
            var rounded = new PlanarPolygon3d(new[] { tilted.PointAt(0, 0), tilted.PointAt(2.1, 0), tilted.PointAt(2.3, 1.7), tilted.PointAt(0.3, 1.9) }, 1e-6);
            var loaded = JsonHelper.FromJson<PlanarPolygon3d>(rounded.ToJsonText(false), false);
            Assert.Equal(rounded.Area(), ((PlanarPolygon3d)loaded.Clone()).Area(), 9);
        }

        [Fact]
        public void Points_out_of_plane_or_crossing_segments_throw()
        {
            // The fourth point is raised by 0.1, which is more than the 1e-3 tolerance.
            var raised = Square.Select(p => p == Square[3] ? p + new Vector3d(0, 0, 0.1) : p).ToArray();
            Assert.Contains("not coplanar", Assert.Throws<ArgumentException>(() => new PlanarPolygon3d(raised, 1e-3)).Message);
            // The first three points are collinear, and the fifth point lies off the plane of the
            // first four.
            var collinearFirst = new[] { new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 1, 0), new Point3d(0, 1, 1) };
            Assert.Contains("not coplanar", Assert.Throws<ArgumentException>(() => new PlanarPolygon3d(collinearFirst, 1e-6)).Message);

            // The edges (0, 0)–(2, 2) and (2, 0)–(0, 2) cross at (1, 1).
            var bowTie = new[] { new Point3d(0, 0, 0), new Point3d(2, 2, 0), new Point3d(2, 0, 0), new Point3d(0, 2, 0) };
            Assert.Contains("intersect", Assert.Throws<ArgumentException>(() => new PlanarPolygon3d(bowTie, 1e-6)).Message);
        }
    }
}

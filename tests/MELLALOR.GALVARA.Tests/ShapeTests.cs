/*
 * Checks the two-dimensional shapes: triangle and quad areas, centroids, extents and area moments;
 * how Split breaks a shape that exceeds a given size; and the polygon's signed area, perimeter,
 * point containment and centroidal moments. Every Split result goes through one helper, which
 * checks each piece's width and height against the size and checks that the pieces' areas add back
 * to the starting area. The piece types are therefore never fixed by the tests, only their fit and
 * total area.
 */
using System;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class ShapeTests
    {
        private static Point2d P(double x, double y) => new Point2d(x, y);

        /// <summary>
        /// Each piece is rebuilt as a Polygon2d from its Points and its area is taken as an
        /// absolute value, so pieces of either winding count positively. The sum is compared to 9
        /// digits, which allows for rounding from repeated cuts.
        /// </summary>
        private static void AssertPiecesFit(IShape2d[] pieces, double maxSize, double area)
        {
            Assert.All(pieces, piece => Assert.True(piece.Width <= maxSize && piece.Heigth <= maxSize));
            Assert.Equal(area, pieces.Sum(piece => Math.Abs(new Polygon2d(piece.Points()).Area())), 9);
        }

        [Fact]
        public void Triangle_and_quad_give_their_section_properties()
        {
            // For a right triangle with legs 4 and 3, the area is 6 and the centroid is the mean
            // of the corners, (4/3, 1).
            var triangle = new Triangle2d(P(0, 0), P(4, 0), P(0, 3));
            Assert.Equal(6, triangle.Area, 9);
            Assert.Equal(4.0 / 3, triangle.Mid.X, 9);
            Assert.Equal(1, triangle.Mid.Y, 9);
            Assert.Equal((4, 3), (triangle.Width, triangle.Heigth));
            Assert.Equal(new[] { P(0, 0), P(4, 0), P(0, 3) }, triangle.Points());
            // The moments are about the centroid: Ixx = b·h³/36 = 4·27/36 = 3, Iyy = h·b³/36 =
            // 3·64/36, and the product is b²h²/72 = 2, which is positive for these legs.
            var (ixx, iyy, ixy) = Triangle2d.GetAreaMoments(P(0, 0), P(4, 0), P(0, 3));
            Assert.Equal(4 * 27 / 36.0, ixx, 9);
            Assert.Equal(3 * 64 / 36.0, iyy, 9);
            Assert.Equal(16 * 9 / 72.0, ixy, 9);

            var quad = new Quad2d(P(0, 0), P(4, 0), P(4, 2), P(0, 2));
            Assert.Equal(8, quad.Area, 9);
            Assert.Equal(P(2, 1), quad.Mid);
            Assert.Equal((4, 2), (quad.Width, quad.Heigth));
            Assert.True(quad.IsValid);
            // A repeated corner, (4, 0) given twice, makes the quad invalid.
            Assert.False(new Quad2d(P(0, 0), P(4, 0), P(4, 0), P(0, 2)).IsValid);
            // For the 4 × 2 rectangle, b·h³/12 = 4·8/12 and h·b³/12 = 2·64/12, and symmetry makes
            // the product zero.
            var moments = Quad2d.GetAreaMoments(P(0, 0), P(4, 0), P(4, 2), P(0, 2));
            Assert.Equal(4 * 8 / 12.0, moments.Ixx, 9);
            Assert.Equal(2 * 64 / 12.0, moments.Iyy, 9);
            Assert.Equal(0, moments.Ixy, 9);

            // Concave at B, so diagonal AC runs outside: triangle ABC is taken off CDA.
            var concave = new Quad2d(P(4, 0), P(1, 1), P(0, 4), P(0, 0));
            // Triangle CDA has area 8 and centroid (4/3, 4/3); triangle ABC has area 4 and
            // centroid (5/3, 5/3). The area is 8 − 4 = 4, and the centroid is (8·4/3 − 4·5/3)/4 =
            // 1 in each coordinate.
            Assert.Equal(4, concave.Area, 9);
            Assert.True(concave.Mid.DistanceTo(P(1, 1)) < 1e-9);
        }

        [Fact]
        public void A_shape_within_the_size_is_its_own_piece()
        {
            var triangle = new Triangle2d(P(0, 0), P(1, 0), P(0, 1));
            // A shape whose width and height are both within the size comes back as a one-element
            // array that equals the shape.
            Assert.Equal(new IShape2d[] { triangle }, triangle.Split(1));
            var quad = new Quad2d(P(0, 0), P(1, 0), P(1, 1), P(0, 1));
            Assert.Equal(new IShape2d[] { quad }, quad.Split(1));
        }

        // Width 4 and height 1 against size 2: each labelling takes another shortest median.
        [Theory]
        [InlineData(0, 0, 4, 0, 0, 1)]
        [InlineData(4, 0, 0, 0, 0, 1)]
        [InlineData(0, 1, 4, 0, 0, 0)]
        public void A_triangle_too_long_one_way_is_halved_along_its_shortest_median(double x1, double y1, double x2, double y2, double x3, double y3)
        {
            // Each labelling has width 4, height 1 and area 2, so at least one cut is needed and
            // the pieces must still total 2.
            var pieces = new Triangle2d(P(x1, y1), P(x2, y2), P(x3, y3)).Split(2);
            Assert.True(pieces.Length >= 2);
            AssertPiecesFit(pieces, 2, 2);
        }

        [Fact]
        public void A_triangle_too_large_both_ways_is_cut_into_six_by_its_medians()
        {
            var pieces = new Triangle2d(P(0, 0), P(4, 0), P(0, 4)).Split(3);
            Assert.Equal(6, pieces.Length);
            // The three medians cut the 4 × 4 right triangle, of area 8, into six triangles of
            // equal area 8/6.
            Assert.All(pieces, piece => Assert.Equal(8 / 6.0, piece.Area, 9));
            // A size of 1 on the 4 × 3 triangle needs further cuts below the first six, and the
            // pieces must still fit and add to 6.
            AssertPiecesFit(new Triangle2d(P(0, 0), P(4, 0), P(0, 3)).Split(1), 1, 6);
        }

        [Theory]
        [InlineData(0, 0, 4, 0, 4, 4, 0, 4, 16)]   // convex, both extents too large: four quads
        [InlineData(0, 0, 4, 0, 4, 1, 0, 1, 4)]    // convex, too wide: cut across the width
        [InlineData(0, 0, 1, 0, 1, 4, 0, 4, 4)]    // convex, too high: cut across the height
        [InlineData(0, 0, 4, 0, 1, 1, 0, 4, 4)]    // concave at C: triangles along AC
        [InlineData(4, 0, 1, 1, 0, 4, 0, 0, 4)]    // concave at B: triangles along BD
        public void A_quad_splits_into_pieces_within_the_size_that_keep_its_area(double ax, double ay, double bx, double by, double cx, double cy, double dx, double dy, double area)
        {
            // The last argument is the quad's own area, e.g. 4 × 4 = 16 for the square, and the
            // pieces must add back to it at size 1.
            var pieces = new Quad2d(P(ax, ay), P(bx, by), P(cx, cy), P(dx, dy)).Split(1);
            AssertPiecesFit(pieces, 1, area);
        }

        [Fact]
        public void Polygon2d_gives_signed_area_length_containment_and_centroidal_moments()
        {
            // The L is a 2 × 2 square minus a 1 × 1 corner, so its area is 3 and its perimeter is
            // 2+1+1+1+1+2 = 8.
            var l = new Polygon2d(new[] { P(0, 0), P(2, 0), P(2, 1), P(1, 1), P(1, 2), P(0, 2) });
            Assert.Equal(3, l.Area(), 9);
            // Area is signed: positive for this counter-clockwise order and negative once the
            // order is reversed.
            Assert.Equal(-3, new Polygon2d(l.Vertices.Reverse().ToList()).Area(), 9);
            Assert.Equal(8, l.Length(), 9);
            Assert.True(l.EnclosesPoint(P(0.5, 1.5)));
            // The point (1.5, 1.5) lies in the cut-out notch; the point (−1, 0.5) lies left of the
            // shape.
            Assert.False(l.EnclosesPoint(P(1.5, 1.5)));
            Assert.False(l.EnclosesPoint(P(-1, 0.5)));

            // A 4 × 2 rectangle far from the origin, in either winding.
            var corners = new[] { P(10, 10), P(14, 10), P(14, 12), P(10, 12) };
            // These are the same values as the quad at the origin, so the moments depend on
            // neither position nor winding.
            var expected = (4 * 8 / 12.0, 2 * 64 / 12.0, 0.0);
            AssertMoments(expected, new Polygon2d(corners).AreaMoments());
            AssertMoments(expected, new Polygon2d(corners.Reverse().ToArray()).AreaMoments());
            // The product term is −∫xy dA: positive for a right triangle with its legs on x and y.
            AssertMoments((3, 64 / 12.0, 2), new Polygon2d(new[] { P(0, 3), P(4, 0), P(0, 0) }).AreaMoments());
        }

        /// <summary>
        /// The tuples are compared item by item to 9 digits, because exact tuple equality would
        /// fail on rounding.
        /// </summary>
        internal static void AssertMoments((double, double, double) expected, (double, double, double) actual)
        {
            Assert.Equal(expected.Item1, actual.Item1, 9);
            Assert.Equal(expected.Item2, actual.Item2, 9);
            Assert.Equal(expected.Item3, actual.Item3, 9);
        }
    }
}

/*
 * Checks the utility layer: beam and column planes built from lines, section intervals for each
 * alignment, rounding, interpolation and angle helpers, Lagrange interpolation with its argument
 * checks, JSON round trips, PolyTree counting, and a few numeric and point helpers. Most checks
 * compare a computed value with a hand-worked one. Computed vectors are compared with a small
 * tolerance rather than by exact equality. The JSON test writes to a temporary file that is
 * removed even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using Clipper;
using MELLALOR.GALVARA.Utility;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class UtilityTests
    {
        /// <summary>
        /// Vectors match when their difference is shorter than 1e-9, so rounding in computed axes
        /// does not fail the check; the message shows both vectors.
        /// </summary>
        private static void AssertClose(Vector3d expected, Vector3d actual) => Assert.True((expected - actual).Length < 1e-9, $"{expected} != {actual}");

        [Fact]
        public void GetBeamPlane_lays_a_beam_along_its_line_and_a_column_upright()
        {
            // For a level line along +Y, the plane starts at the line's start, its X axis follows
            // the line, and its Y axis is world Z crossed with the line direction (Z × Y = −X).
            var beam = new Line(new Point3d(1, 1, 0), new Point3d(1, 5, 0)).GetBeamPlane();
            Assert.Equal(new Point3d(1, 1, 0), beam.Origin);
            AssertClose(Vector3d.YAxis, beam.XAxis);
            AssertClose(-Vector3d.XAxis, beam.YAxis);

            // Unrotated, a line along +X would get Y axis Z × X = Y; turning it by π/2 about the
            // line brings the Y axis to world Z.
            var rotated = new Line(Point3d.Origin, new Point3d(5, 0, 0)).GetBeamPlane(Math.PI / 2);
            AssertClose(Vector3d.ZAxis, rotated.YAxis);

            // For vertical lines, the X axis follows the line up or down while the Y axis stays
            // world Y in both cases.
            var up = new Line(Point3d.Origin, new Point3d(0, 0, 3)).GetBeamPlane();
            AssertClose(Vector3d.ZAxis, up.XAxis);
            AssertClose(Vector3d.YAxis, up.YAxis);
            var down = new Line(new Point3d(0, 0, 3), Point3d.Origin).GetBeamPlane();
            AssertClose(-Vector3d.ZAxis, down.XAxis);
            AssertClose(Vector3d.YAxis, down.YAxis);
            // A straight-down vector counts as a column; a vector tilted to (0, 1, 1) does not.
            Assert.True(Point3d.Origin.IsColumn(new Vector3d(0, 0, -1)));
            Assert.False(Point3d.Origin.IsColumn(new Vector3d(0, 1, 1)));
        }

        [Theory]
        [InlineData(Alignment.Middle, -1, 1, -2, 2)]
        [InlineData(Alignment.Top, -1, 1, 0, 4)]
        [InlineData(Alignment.TopRigth, 0, 2, 0, 4)]
        [InlineData(Alignment.Rigth, 0, 2, -2, 2)]
        [InlineData(Alignment.BottomRigth, 0, 2, -4, 0)]
        [InlineData(Alignment.Bottom, -1, 1, -4, 0)]
        [InlineData(Alignment.BottomLeft, -2, 0, -4, 0)]
        [InlineData(Alignment.Left, -2, 0, -2, 2)]
        [InlineData(Alignment.TopLeft, -2, 0, 0, 4)]
        public void GetSizesWithAlignment_shifts_the_section_for_each_alignment(Alignment alignment, double x0, double x1, double y0, double y1)
        {
            // The section is 2 wide and 4 high. Middle centres it; Top and Rigth move that extent
            // wholly to the positive side; Bottom and Left move it to the negative side. For
            // example, TopLeft gives x −2..0 and y 0..4.
            var (x, y) = GeometricExtensions.GetSizesWithAlignment(2, 4, alignment);
            Assert.Equal((new Interval(x0, x1), new Interval(y0, y1)), (x, y));
        }

        [Fact]
        public void Sizes_centre_on_the_section_and_an_unknown_alignment_throws()
        {
            // GetBoundingSizes gives the same intervals as Middle.
            Assert.Equal((new Interval(-1, 1), new Interval(-2, 2)), GeometricExtensions.GetBoundingSizes(2, 4));
            // The value 9 cast to Alignment falls outside the handled cases and throws.
            Assert.Throws<NotImplementedException>(() => GeometricExtensions.GetSizesWithAlignment(2, 4, (Alignment)9));
            // Alignments lists every enum value in declaration order, and SlabAlignments lists
            // exactly these three in this order.
            Assert.Equal(Enum.GetValues<Alignment>(), UtilityEnums.Alignments);
            Assert.Equal(new[] { SlabAlignment.TopTop, SlabAlignment.TopMiddle, SlabAlignment.TopBottom }, UtilityEnums.SlabAlignments);
        }

        [Fact]
        public void MathUtility_rounds_interpolates_and_converts()
        {
            Assert.Equal(2.35, 2.346.Round(2));
            // 2.5m rounds to 3, so a decimal midpoint rounds away from zero rather than to even.
            Assert.Equal(3m, 2.5m.Round());
            Assert.Equal(3, (-3).Abs());
            Assert.Equal(8, 2.Pow(3));
            Assert.Equal(2.5, MathUtility.LinearInterpolating(1.5, 1, 2, 2, 3));
            // With both knots at x = 1, the result is 2.5, midway between 2 and 3, even though x
            // is 7.
            Assert.Equal(2.5, MathUtility.LinearInterpolating(7, 1, 1, 2, 3));
            // The floating error in 0.1² passes, but a gap of 1e-7 is too large.
            Assert.True(0.1.Pow(2).EpsilonEqual(0.01));
            Assert.False(1.0.EpsilonEqual(1.0000001));
            Assert.Equal(Math.PI, 180.0.ToRadians());
            Assert.Equal(90, (Math.PI / 2).ToDegrees(), 12);
        }

        [Fact]
        public void Lagrange_interpolates_between_knots_and_rejects_bad_input()
        {
            // The knots (0,0), (1,10) and (3,30) lie on y = 10x, so the interpolating polynomial
            // is that line and gives 20 at x = 2.
            double[] xs = { 0, 1, 3 }, ys = { 0, 10, 30 };
            Assert.Equal(10, MathUtility.Lagrange(1, xs, ys));
            Assert.Equal(20, MathUtility.Lagrange(2, xs, ys));
            Assert.Equal(30, MathUtility.Lagrange(3, xs, ys));
            // An x beyond the last knot, or before the first, throws ArgumentException; the
            // message is checked word for word.
            Assert.Equal("x-value are out of bounds", Assert.Throws<ArgumentException>(() => MathUtility.Lagrange(4, xs, ys)).Message);
            Assert.Throws<ArgumentException>(() => MathUtility.Lagrange(-1, xs, ys));
            Assert.Equal("Arrays must be of equal length.", Assert.Throws<ArgumentException>(() => MathUtility.Lagrange(1, xs, new double[2])).Message);
        }

        [Fact]
        public void JsonHelper_writes_and_reads_files_and_text_with_and_without_type_names()
        {
            // One temporary file is reused for both settings and is deleted in the finally block.
            var path = Path.GetTempFileName();
            try
            {
                foreach (var typeNames in new[] { false, true })
                {
                    var line = new Line(new Point3d(1, 2, 3), new Point3d(4, 5, 6));
                    line.ToJson(path, typeNames);
                    // The "$type" marker appears in the file and in the text only when type names
                    // are requested.
                    Assert.Equal(typeNames, File.ReadAllText(path).Contains("$type"));
                    Assert.Equal(line, new FileInfo(path).FromJsonFile<Line>(typeNames));
                    Assert.Equal(typeNames, line.ToJsonText(typeNames).Contains("$type"));
                    Assert.Equal(line, JsonHelper.FromJson<Line>(line.ToJsonText(typeNames), typeNames));
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Small_helpers_count_tree_nodes_and_round_and_compare()
        {
            var tree = new PolyTree();
            Assert.Null(tree.GetFirst());
            Assert.Equal(0, tree.Total);
            var outer = new PolyNode();
            var hole = new PolyNode();
            // Both nodes are in m_AllPolys but only the outer one is a child; Total counts 2 here.
            tree.m_AllPolys.AddRange(new[] { outer, hole });
            tree.m_Childs.Add(outer);
            Assert.Same(outer, tree.GetFirst());
            Assert.Equal(2, tree.Total);
            // A hidden outer node that is not the first child is not counted.
            tree.m_Childs[0] = hole;
            Assert.Equal(1, tree.Total);
            // Clear leaves the tree as empty as a new one.
            tree.Clear();
            Assert.Null(tree.GetFirst());
            Assert.Equal(0, tree.Total);

            // The inverse square root is approximate, so 1/√4 = 0.5 is checked to 2 digits and
            // 1/√100 = 0.1 to 3 digits.
            Assert.Equal(0.5, 4.0.InverseSqrtFast(), 2);
            Assert.Equal(0.1, 100.0.InverseSqrtFast(), 3);
            Assert.Equal(1.23, ASM.Extensions.Rounded(1.2345, 2));
            // IsCloseEnough accepts points 0.001 apart and rejects points 0.002 apart, so its
            // threshold lies between the two.
            Assert.True(ASM.Extensions.IsCloseEnough(Point3d.Origin, new Point3d(0.001, 0, 0)));
            Assert.False(ASM.Extensions.IsCloseEnough(Point3d.Origin, new Point3d(0.002, 0, 0)));
        }
    }
}

/*
 * Tests the plug-in's beam, column and slab components by making each by name, setting its inputs
 * from text through Host.ReadValue, solving it once and checking what each output holds. Beam-like
 * components give a solid at output 0, a mid line at 1 and a section plane at 2; Slab gives a mesh
 * at 0 and a plane at 1. Expected bounds are worked out from width, height, alignment, offsets and
 * start and end extensions, and compared within 1e-9.
 */
using System;
using System.Linq;
using Grasshopper.Kernel;
using GrasshopperHost;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class BimComponentTests
    {
        /// <summary>
        /// Makes the component, gives it the inputs from text as the host does, and solves it.
        /// </summary>
        private static GH_Component Solve(string name, params string[] inputs)
        {
            var component = PluginTests.Make(name);
            foreach (var input in inputs)
            {
                // Only the text between the first and second '=' is used; none of these inputs has
                // a second '='.
                var (nickname, text) = (input.Split('=')[0], input.Split('=')[1]);
                // Single fails the test when no input has the nickname.
                var param = component.Inputs.Single(p => p.NickName == nickname);
                param.Value = Host.ReadValue(param.Kind, text);
            }
            component.Solve();
            return component;
        }

        /// <summary>
        /// Assert.Single fails unless the output holds exactly one item, and the cast fails if that
        /// item is of another type.
        /// </summary>
        private static T Output<T>(GH_Component component, int index) => (T)Assert.Single(component.Outputs[index].Data);

        private static void AssertBounds(BoundingBox bounds, double x0, double y0, double z0, double x1, double y1, double z1)
        {
            Assert.True(bounds.IsValid);
            Assert.True(bounds.Min.DistanceTo(new Point3d(x0, y0, z0)) < 1e-9, $"min {bounds.Min}");
            Assert.True(bounds.Max.DistanceTo(new Point3d(x1, y1, z1)) < 1e-9, $"max {bounds.Max}");
        }

        [Fact]
        public void Beam_gives_a_valid_box_along_its_line_with_its_mid_line_and_section_plane()
        {
            // For a line along world X, the box is 0.2 wide along world Y (±0.1) and 0.4 high
            // along world Z (±0.2). The section plane sits at the line's start with its X axis
            // along world Y.
            var beam = Solve("Beam", "L=0,0,0;5,0,0", "W=0.2", "H=0.4");

            var box = Output<Box>(beam, 0);
            Assert.True(box.IsValid);
            AssertBounds(box.BoundingBox, 0, -0.1, -0.2, 5, 0.1, 0.2);
            Assert.Equal(new Line(new Point3d(0, 0, 0), new Point3d(5, 0, 0)), Output<Line>(beam, 1));
            var plane = Output<Plane>(beam, 2);
            Assert.Equal(Point3d.Origin, plane.Origin);
            Assert.Equal((Vector3d.YAxis, Vector3d.ZAxis), (plane.XAxis, plane.YAxis));
        }

        [Fact]
        public void Beam_alignment_and_offsets_shift_the_section_and_stretch_the_length()
        {
            // TopLeft puts the section on the plane's +Y and +Z sides; Dx and Dy shift it further.
            var beam = Solve("Beam", "L=0,0,0;5,0,0", "W=0.2", "H=0.4", "A=8", "Dx=0.1", "Dy=0.05", "S=0.2", "E=0.3");

            // TopLeft alone puts y in [0, 0.2] and z in [0, 0.4]; Dx = 0.1 moves y to [0.1, 0.3]
            // and Dy = 0.05 moves z to [0.05, 0.45]; S = 0.2 and E = 0.3 stretch x to [-0.2, 5.3].
            AssertBounds(Output<Box>(beam, 0).BoundingBox, -0.2, 0.1, 0.05, 5.3, 0.3, 0.45);
            var line = Output<Line>(beam, 1);
            // The mid line runs through the section's centre at y 0.2 and z 0.25.
            Assert.True(line.From.DistanceTo(new Point3d(-0.2, 0.2, 0.25)) < 1e-9 && line.To.DistanceTo(new Point3d(5.3, 0.2, 0.25)) < 1e-9);
            Assert.Equal(line.From, Output<Plane>(beam, 2).Origin);
        }

        [Fact]
        public void Beam_rotation_turns_the_section_about_the_line()
        {
            // A quarter turn swaps the extents, making y ±0.2 and z ±0.1, and turns the plane's X
            // axis onto world Z.
            var beam = Solve("Beam", "L=0,0,0;5,0,0", "W=0.2", "H=0.4", "R=" + Math.PI / 2);

            AssertBounds(Output<Box>(beam, 0).BoundingBox, 0, -0.2, -0.1, 5, 0.2, 0.1);
            Assert.True((Output<Plane>(beam, 2).XAxis - Vector3d.ZAxis).Length < 1e-9);
        }

        [Theory]
        [InlineData("1,1,0;1,1,3", -1)]
        [InlineData("1,1,3;1,1,0", 1)]
        public void A_vertical_beam_takes_the_column_plane(string line, double yAxisX)
        {
            var column = Solve("Beam", "L=" + line, "W=0.2", "H=0.4");

            // A vertical line takes the 0.4 height along world X (0.8 to 1.2) and the 0.2 width
            // along world Y. The plane's Y axis points to -X when the line runs up and to +X when
            // it runs down.
            AssertBounds(Output<Box>(column, 0).BoundingBox, 0.8, 0.9, 0, 1.2, 1.1, 3);
            var plane = Output<Plane>(column, 2);
            Assert.Equal((Vector3d.YAxis, new Vector3d(yAxisX, 0, 0)), (plane.XAxis, plane.YAxis));
        }

        [Fact]
        public void BeamWithAlignVector_turns_the_height_along_the_vector_and_needs_it()
        {
            var beam = Solve("BeamWithAlignVector", "L=0,0,0;5,0,0", "W=0.2", "H=0.4", "AV=0,1,0", "Dx=0.1");

            // With AV along Y the 0.4 height spans y ±0.2, and Dx = 0.1 moves the 0.2 width from z
            // ±0.1 to z [0, 0.2].
            AssertBounds(Output<Box>(beam, 0).BoundingBox, 0, -0.2, 0, 5, 0.2, 0.2);
            Assert.Equal(new Line(new Point3d(0, 0, 0.1), new Point3d(5, 0, 0.1)), Output<Line>(beam, 1));
            Assert.Equal((Vector3d.ZAxis, -Vector3d.YAxis), (Output<Plane>(beam, 2).XAxis, Output<Plane>(beam, 2).YAxis));

            var withoutVector = Solve("BeamWithAlignVector", "L=0,0,0;5,0,0", "W=0.2", "H=0.4");
            // With no align vector every output stays empty.
            Assert.All(withoutVector.Outputs, o => Assert.Empty(o.Data));
        }

        [Fact]
        public void BeamWithPlane_runs_its_length_along_the_plane_normal_and_gives_the_plane_back()
        {
            // The single point gives a world XY plane at (1,2,3). L = 3 runs from z 3 to 6 along
            // its normal; S = 0.5 and E = 1 stretch that to [2.5, 7].
            var beam = Solve("BeamWithPlane", "P=1,2,3", "L=3", "W=0.2", "H=0.4", "S=0.5", "E=1");

            AssertBounds(Output<Box>(beam, 0).BoundingBox, 0.9, 1.8, 2.5, 1.1, 2.2, 7);
            Assert.Equal(new Line(new Point3d(1, 2, 2.5), new Point3d(1, 2, 7)), Output<Line>(beam, 1));
            Assert.Equal(new Plane(new Point3d(1, 2, 3), Vector3d.XAxis, Vector3d.YAxis), Output<Plane>(beam, 2));
        }

        [Fact]
        public void CylinderBeam_gives_a_capped_solid_moved_by_Dx_as_the_beams_are()
        {
            var cylinder = Solve("CylinderBeam", "L=0,0,0;5,0,0", "D=0.2", "Dx=0.1", "S=1", "E=2");

            var brep = Output<Brep>(cylinder, 0);
            Assert.True(brep.IsSolid);
            // A diameter of 0.2 spans z ±0.1, and Dx = 0.1 moves the centre to y 0.1; S = 1 and E
            // = 2 stretch x to [-1, 7].
            AssertBounds(brep.GetBoundingBox(true), -1, 0, -0.1, 7, 0.2, 0.1);
            Assert.Equal(new Line(new Point3d(-1, 0.1, 0), new Point3d(7, 0.1, 0)), Output<Line>(cylinder, 1));
            var plane = Output<Plane>(cylinder, 2);
            Assert.Equal((new Point3d(-1, 0.1, 0), Vector3d.YAxis, Vector3d.ZAxis), (plane.Origin, plane.XAxis, plane.YAxis));

            var beam = Solve("Beam", "L=0,0,0;5,0,0", "W=0.2", "H=0.2", "Dx=0.1");
            // A Beam with the same Dx must put its centre at the same Y, to 9 digits, so both
            // components offset the same way.
            Assert.Equal(Output<Box>(beam, 0).Center.Y, plane.Origin.Y, 9);
        }

        /// <summary>
        /// An L-shaped outline of area 3, a 2×2 square less a 1×1 corner, closed by repeating its
        /// first point.
        /// </summary>
        private const string LShape = "PL=0,0,0;2,0,0;2,1,0;1,1,0;1,2,0;0,2,0;0,0,0";

        /// <summary>
        /// Uses only corners A, B and C, so it measures triangle faces only.
        /// </summary>
        private static double TriangleArea(Mesh mesh, MeshFace face) =>
            0.5 * Vector3d.CrossProduct(mesh.Vertices[face.B] - mesh.Vertices[face.A], mesh.Vertices[face.C] - mesh.Vertices[face.A]).Length;

        [Fact]
        public void Slab_covers_a_concave_outline_top_and_bottom_with_one_quad_per_side()
        {
            var slab = Solve("Slab", LShape, "T=0.5");

            var mesh = Output<Mesh>(slab, 0);
            var plane = Output<Plane>(slab, 1);
            Assert.True(Math.Abs(plane.ZAxis.Z) > 1 - 1e-9);
            var triangles = mesh.Faces.Where(f => f.IsTriangle).ToList();
            // Six corners give 4 triangles by ear clipping for the top and 4 for the bottom,
            // covering 2 × 3 = 6 in area.
            Assert.Equal(8, triangles.Count);
            // One quad per outline edge forms the sides.
            Assert.Equal(6, mesh.Faces.QuadCount);
            Assert.Equal(6, triangles.Sum(f => TriangleArea(mesh, f)), 9);
            // TopTop: the outline is the top; the slab runs one thickness back along the normal.
            var heights = mesh.Vertices.Select(v => (double)v.Z * plane.ZAxis.Z).Distinct().OrderBy(z => z);
            Assert.Equal(new[] { -0.5, 0 }, heights.Select(z => Math.Round(z, 6)));
        }

        [Theory]
        [InlineData(0, 0, -0.2)]
        [InlineData(1, 0, -0.1)]
        [InlineData(2, 0, 0)]
        [InlineData(2, 1, 1)]
        public void Slab_alignment_and_Dz_shift_it_along_the_plane_normal(int alignment, double dz, double shift)
        {
            // A 4×3 rectangle 0.2 thick: alignment 0 spans [-0.2, 0] along the normal, 1 spans
            // [-0.1, 0.1], 2 spans [0, 0.2], and Dz = 1 with alignment 2 moves that to [1, 1.2].
            var slab = Solve("Slab", "PL=0,0,0;4,0,0;4,3,0;0,3,0;0,0,0", "T=0.2", "SlabAlignment=" + alignment, "Dz=" + dz);

            var mesh = Output<Mesh>(slab, 0);
            var normal = Output<Plane>(slab, 1).ZAxis;
            Assert.Equal((18, 8), (mesh.Vertices.Count, mesh.Faces.Count));
            // Each vertex's position is projected onto the slab plane's normal.
            var along = mesh.Vertices.Select(v => new Vector3d(v) * normal).ToList();
            Assert.Equal(shift, along.Min(), 6);
            Assert.Equal(shift + 0.2, along.Max(), 6);
        }

        /// <summary>
        /// In order: a curve of two equal points, an open three-point polyline, an arc, and a
        /// closed polyline turned into a NURBS curve, each with the message it must produce.
        /// </summary>
        public static TheoryData<Curve, string> BadCurves => new TheoryData<Curve, string>
        {
            { new PolylineCurve(new[] { Point3d.Origin, Point3d.Origin }), "Curve is not valid." },
            { new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0) }), "Curve is not closed." },
            { new ArcCurve(new Circle(1)), "Curve is not polyline." },
            { new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0), new Point3d(0, 0, 0) }).ToNurbsCurve(),
              "Failed to converd curve to polyline." },
        };

        [Theory]
        [MemberData(nameof(BadCurves))]
        public void Slab_refuses_a_curve_that_is_not_a_closed_valid_PolylineCurve(Curve curve, string message)
        {
            var slab = PluginTests.Make("Slab");
            // The curve is set directly because ReadValue only makes PolylineCurves.
            slab.Inputs[0].Value = curve;
            slab.Solve();

            // There must be exactly one message, an Error with the expected text, and every output
            // must stay empty.
            Assert.Equal((GH_RuntimeMessageLevel.Error, message), Assert.Single(slab.RuntimeMessages));
            Assert.All(slab.Outputs, o => Assert.Empty(o.Data));
        }
    }
}

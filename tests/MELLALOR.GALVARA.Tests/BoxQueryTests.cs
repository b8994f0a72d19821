/*
 * Tests a box query object built from an axis-aligned bounding box. It checks the box's corners,
 * lengths, faces and edge lines, then collision and containment between boxes, then the oriented
 * union of two boxes. Each expected value is worked out by hand from the two corner points passed
 * to the Box helper.
 */
using System.Collections.Generic;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;
using MELLALOR.GALVARA.Euclidean.Polyhedrons;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class BoxQueryTests
    {
        /// <summary>
        /// The helper is shared by the tests, and internal so other test classes in this assembly
        /// can reuse it. Every caller here passes the minimum corner first, then the maximum
        /// corner.
        /// </summary>
        internal static BoxQuery Box(double x0, double y0, double z0, double x1, double y1, double z1) =>
            new BoxQuery(new BoundingBox(new Point3d(x0, y0, z0), new Point3d(x1, y1, z1)));

        [Fact]
        public void A_box_gives_its_corners_faces_lines_and_lengths()
        {
            var box = Box(0, 0, 0, 1, 2, 3);

            // A is the minimum corner and G the maximum corner, as the next assertion confirms.
            Assert.Equal(new Point3d(0, 0, 0), box.A);
            Assert.Equal(new Point3d(1, 2, 3), box.G);
            Assert.Equal(8, box.Corners.Length);
            // Each length is the span on one axis: 1 − 0, 2 − 0 and 3 − 0.
            Assert.Equal((1, 2, 3), (box.XLength, box.YLength, box.ZLength));
            // Z has the largest span (3), so the line joining the start and end faces along Z is
            // also the longest line.
            Assert.Equal(box.StartToEndLine, box.LongestLine);
            // The line runs between the face centres at z = 0 and z = 3, through x = 0.5 and y =
            // 1.
            Assert.Equal(new Line(new Point3d(0.5, 1, 0), new Point3d(0.5, 1, 3)), box.StartToEndLine);
            Assert.Equal(new Point3d(0.5, 1, 0), box.StartFace.Mid);
            Assert.Equal(new Point3d(0, 1, 1.5), box.RigthFace.Mid);
            Assert.Equal(new Point3d(0.5, 2, 1.5), box.TopFace.Mid);
            // The XAxis face is a mid face, so its middle is the box centre (0.5, 1, 1.5), not a
            // point on the surface.
            Assert.Equal(new Point3d(0.5, 1, 1.5), box.XAxisFace.Mid);
            // Faces come in a fixed order; a test that indexes into them depends on this order.
            Assert.Equal(new[] { BoxFaceType.Start, BoxFaceType.End, BoxFaceType.Top, BoxFaceType.Right, BoxFaceType.Bottom, BoxFaceType.Left },
                box.Faces.Select(f => f.Type));
            Assert.Equal(4, box.SideFaces.Length);
            Assert.Equal(new[] { box.StartFace, box.EndFace }, box.EndFaces);
            Assert.Equal(new[] { BoxFaceType.XAxis, BoxFaceType.YAxis }, box.MidFaces.Select(f => f.Type));

            // A letter's position in this string is its index in Corners. Names and Lines must
            // stay in step with the corner order for each of the 12 edges.
            var corners = "ABCDEFGH";
            for (int i = 0; i < 12; i++)
            {
                Assert.Equal(box.Corners[corners.IndexOf(box.Names[i].Item1)], box.Lines[i].From);
                Assert.Equal(box.Corners[corners.IndexOf(box.Names[i].Item2)], box.Lines[i].To);
            }
            // Edge 8 rises from A along Z to the top at z = 3.
            Assert.Equal(new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 3)), box.Lines[8]);
        }

        [Fact]
        public void A_box_face_gives_its_sizes_plane_and_normal_match()
        {
            var box = Box(0, 0, 0, 1, 2, 3);
            var start = box.StartFace;

            // Corners D, C, B, A: width runs D→A, height D→C.
            Assert.Equal((2, 1, 2), (start.Width, start.Heigth, start.Area));
            // The face intervals are centred on the face middle: a width of 2 gives −1..1 and a
            // height of 1 gives −0.5..0.5.
            Assert.Equal(new Interval(-1, 1), start.XInterval);
            Assert.Equal(new Interval(-0.5, 0.5), start.YInterval);
            Assert.Equal(start.Mid, start.Plane.Origin);
            Assert.Equal(Vector3d.ZAxis, start.Plane.Normal);
            // A rectangle area is a computed double, so it is compared to 9 decimal places.
            Assert.Equal(2, start.Rectangle.Area, 9);
            // The first middle point lies on the y = 2 edge of the z = 0 face.
            Assert.Equal(new Point3d(0.5, 2, 0), start.MiddlePoints[0]);
            Assert.Equal(new Line(box.D, box.C), start.Lines[0]);
            // The start and end faces pass the normal check, while the top face, which is
            // perpendicular to them, fails it.
            Assert.True(start.HasSameNormal(box.EndFace, 1e-6));
            Assert.False(start.HasSameNormal(box.TopFace, 1e-6));
        }

        [Fact]
        public void Boxes_collide_when_they_overlap_and_contain_those_inside()
        {
            var box = Box(0, 0, 0, 1, 1, 1);
            var overlapping = Box(0.5, 0.5, 0.5, 1.5, 1.5, 1.5);
            var apart = Box(3, 0, 0, 4, 1, 1);

            Assert.True(box.DoCollideWith(overlapping, 0.001));
            Assert.False(box.DoCollideWith(apart, 0.001));
            // A box that only touches the face at x = 1 still counts as colliding.
            Assert.True(box.DoCollideWith(Box(1, 0, 0, 5, 1, 1), 0.001));
            // A gap of 0.0005 is within the 0.001 tolerance, so the boxes collide; a gap of 0.002
            // is outside it.
            Assert.True(box.DoCollideWith(Box(1.0005, 0, 0, 2, 1, 1), 0.001));
            Assert.False(box.DoCollideWith(Box(1.002, 0, 0, 2, 1, 1), 0.001));
            // The list overload is true when any box in the list collides, and false for an empty
            // list.
            Assert.True(box.DoCollideWith(new List<BoxQuery> { apart, overlapping }, 0.001));
            Assert.False(box.DoCollideWith(new List<BoxQuery>(), 0.001));

            // With the flag set to true, a box 1 unit in from every face counts as contained, but
            // one lying on the face x = 0 does not.
            Assert.True(Box(0, 0, 0, 4, 4, 4).Contains(Box(1, 1, 1, 2, 2, 2), true));
            Assert.False(Box(0, 0, 0, 4, 4, 4).Contains(Box(0, 1, 1, 2, 2, 2), true));
            Assert.False(box.Contains(overlapping, false));
        }

        [Fact]
        public void The_orientated_union_of_two_boxes_holds_both()
        {
            var first = Box(0, 0, 0, 1, 1, 2);
            var second = Box(1, 0, 0, 2, 1, 2);
            var union = first.GetOrientatedUnion(second, 0.001);

            // Two 1 × 1 × 2 boxes side by side along X give a tight 2 × 1 × 2 union of volume 4.
            Assert.Equal(4, union.Box.Volume, 6);
            // ClosestPoint returns a point unchanged when it is inside the box, so a near-zero
            // distance shows that each corner is held.
            Assert.All(first.Corners.Concat(second.Corners), p => Assert.True(union.Box.ClosestPoint(p).DistanceTo(p) < 1e-6));

            var cube = Box(0, 0, 0, 1, 1, 1);
            var longer = Box(1, 0, 0, 5, 1, 1);
            union = cube.GetOrientatedUnion(longer, 0.001);

            // The union spans x from 0 to 5, so its centre is at x = 2.5.
            Assert.Equal(new Point3d(2.5, 0.5, 0.5), union.Box.Center);
            Assert.All(cube.Corners.Concat(longer.Corners), p => Assert.True(union.Box.ClosestPoint(p).DistanceTo(p) < 1e-6));
        }
    }
}

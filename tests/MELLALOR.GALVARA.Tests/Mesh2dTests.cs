/*
 * Builds small meshes of unit cells and single faces and checks Mesh2d against numbers worked out
 * by hand: area, mean, area moments, boundary polygons, splitting, conversion to a 3D mesh,
 * cloning and JSON. Moments are compared with those of Polygon2d and Quad2d for the same outline,
 * so the mesh and the polygon code must agree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;
using MELLALOR.GALVARA.Meshing;
using MELLALOR.GALVARA.Utility;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class Mesh2dTests
    {
        private static Point2d P(double x, double y) => new Point2d(x, y);

        // An L-shape in unit cells: one quad, two triangles, one quad.
        private static Mesh2d LShape() => new Mesh2d(
            new[] { (1, 2, 5), (1, 5, 4) },
            new[] { (0, 1, 4, 3), (3, 4, 7, 6) },
            new[] { P(0, 0), P(1, 0), P(2, 0), P(0, 1), P(1, 1), P(2, 1), P(0, 2), P(1, 2) });

        /// <summary>
        /// Exactly four corners make a quad face; any other count makes a triangle from the first
        /// three.
        /// </summary>
        private static Mesh2d OneFace(params Point2d[] corners) => new Mesh2d(
            new[] { corners.Length == 4 ? new Face2d(0, 1, 2, 3) : new Face2d(0, 1, 2) }, corners);

        [Fact]
        public void An_L_shape_meshed_in_faces_has_the_area_mean_and_moments_of_its_outline()
        {
            var mesh = LShape();
            // The outline covers three unit cells: two triangles of 0.5 each plus two unit quads.
            Assert.Equal(3, mesh.GetArea(), 9);
            // The mean is area-weighted: cells centred at (0.5,0.5), (1.5,0.5) and (0.5,1.5) give
            // (0.5+1.5+0.5)/3 = 5/6.
            Assert.Equal(5.0 / 6, mesh.GetMean().X, 9);
            Assert.Equal(5.0 / 6, mesh.GetMean().Y, 9);
            Assert.Equal(0.5, mesh.GetFaceArea(0), 9);
            // Face 0 is the triangle (1,0),(2,0),(2,1), whose centroid is ((1+2+2)/3, (0+0+1)/3),
            // so faces are numbered triangles first, then quads.
            Assert.Equal(P(5.0 / 3, 1.0 / 3), mesh.GetFaceMid(0));
            // Face 3 is the second quad, the cell from (0,1) to (1,2).
            Assert.Equal(P(0.5, 1.5), mesh.GetFaceMid(3));
            ShapeTests.AssertMoments(Quad2d.GetAreaMoments(P(0, 1), P(1, 1), P(1, 2), P(0, 2)), mesh.GetFaceAreaMoments(3));

            var outline = new Polygon2d(new[] { P(0, 0), P(2, 0), P(2, 1), P(1, 1), P(1, 2), P(0, 2) });
            // Moments summed over the faces must equal those of the L-shaped outline taken as one
            // polygon.
            ShapeTests.AssertMoments(outline.AreaMoments(), mesh.AreaMoments());
        }

        [Fact]
        public void GetPolygons_traces_the_outer_and_the_inner_boundary()
        {
            // A 3 × 3 block of unit cells without its middle cell.
            var vertices = new List<Point2d>();
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    vertices.Add(P(x, y));
            var faces = new List<Face2d>();
            for (int y = 0; y < 3; y++)
                for (int x = 0; x < 3; x++)
                    if (x != 1 || y != 1)
                        faces.Add(new Face2d(y * 4 + x, y * 4 + x + 1, y * 4 + x + 5, y * 4 + x + 4));

            // Sorting by descending absolute area puts the outer boundary first, whichever way
            // each boundary runs.
            var polygons = new Mesh2d(faces, vertices).GetPolygons().OrderBy(p => -Math.Abs(p.Area())).ToList();

            Assert.Equal(2, polygons.Count);
            // The outer boundary encloses the full 3 × 3 block, hole included.
            Assert.Equal(9, Math.Abs(polygons[0].Area()), 9);
            Assert.Equal(12, polygons[0].Length(), 9);
            // All twelve unit steps round the outside keep their corners, including those in the
            // middle of a straight side.
            Assert.Equal(12, polygons[0].Vertices.Count);
            Assert.Equal(1, Math.Abs(polygons[1].Area()), 9);
            // The hole's four corners are compared after sorting, so its start point and direction
            // do not matter.
            Assert.Equal(new[] { P(1, 1), P(1, 2), P(2, 1), P(2, 2) }, polygons[1].Vertices.OrderBy(p => p.X).ThenBy(p => p.Y));
        }

        [Fact]
        public void Splitted_gives_a_new_mesh_of_faces_within_the_size_and_leaves_this_one()
        {
            var mesh = OneFace(P(0, 0), P(4, 0), P(4, 1), P(0, 1));
            // With size 0.5, the 4 × 1 rectangle gives 8 × 2 = 16 squares.
            var split = mesh.Splitted(0.5);

            Assert.Equal(16, split.Faces.Count);
            // Each face counts its own four edges, so edges shared between neighbours appear
            // twice.
            Assert.Equal(16 * 4, split.Edges.Count);
            Assert.Equal(4, split.GetArea(), 9);
            Assert.Equal(P(2, 0.5), split.GetMean());
            ShapeTests.AssertMoments(mesh.AreaMoments(), split.AreaMoments());
            // The original mesh keeps its single face and four vertices, so Splitted returns a
            // separate mesh.
            Assert.Single(mesh.Faces);
            Assert.Equal(4, mesh.Vertices.Count);
        }

        [Fact]
        public void Splitted_keeps_each_face_within_the_size_once()
        {
            var twoSquares = new Mesh2d(new[] { new Face2d(0, 1, 4, 3), new Face2d(1, 2, 5, 4) },
                new[] { P(0, 0), P(1, 0), P(2, 0), P(0, 1), P(1, 1), P(2, 1) });

            // A size of 5 leaves both unit squares whole; 0.5 cuts each into four, giving eight,
            // with the area unchanged.
            Assert.Equal((2, 2.0), (twoSquares.Splitted(5).Faces.Count, twoSquares.Splitted(5).GetArea()));
            Assert.Equal((8, 2.0), (twoSquares.Splitted(0.5).Faces.Count, twoSquares.Splitted(0.5).GetArea()));
        }

        // Corner angles pick the cut: a triangle by which angles reach 2π/7, a quad by whether
        // all reach π/3 and, if not, by which diagonal midpoint lies inside.
        [Theory]
        [InlineData("0,0 4,-1 4,1")] // only the angle at A is small
        [InlineData("4,1 0,0 4,-1")] // only the angle at B is small
        [InlineData("4,-1 4,1 0,0")] // only the angle at C is small
        [InlineData("0,0 4,0 2,0.8")] // only the angle at C is large
        [InlineData("2,0.8 0,0 4,0")] // only the angle at A is large
        [InlineData("4,0 2,0.8 0,0")] // only the angle at B is large
        [InlineData("0,0 4,0 2,3.4")] // no angle is small
        [InlineData("0,0 4,0 4,1 0,1")] // right angles, cut across the long sides
        [InlineData("0,0 1,0 1,4 0,4")] // right angles, cut across the long sides the other way
        [InlineData("0,0 4,0 5,1 1,1")] // a sharp convex corner
        [InlineData("0,0 4,0 1,1 0,4")] // concave at C
        [InlineData("4,0 1,1 0,4 0,0")] // concave at B
        public void Splitting_each_kind_of_face_keeps_the_area_in_faces_within_the_size(string text)
        {
            var corners = text.Split(' ').Select(p => Point2dParser.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            var split = OneFace(corners).Splitted(0.5);

            // Math.Abs makes the comparison hold whichever way the corners run.
            Assert.Equal(Math.Abs(new Polygon2d(corners).Area()), split.GetArea(), 9);
            for (int i = 0; i < split.Faces.Count; i++)
            {
                var face = split.Faces[i];
                var points = (face.IsQuad ? new[] { face.A, face.B, face.C, face.D } : new[] { face.A, face.B, face.C })
                    .Select(index => split.Vertices[index]).ToList();
                // Every resulting face must fit within 0.5 along both X and Y.
                Assert.True(points.Max(p => p.X) - points.Min(p => p.X) <= 0.5);
                Assert.True(points.Max(p => p.Y) - points.Min(p => p.Y) <= 0.5);
            }
        }

        [Fact]
        public void To3dMesh_Clone_and_JSON_keep_the_vertices_and_faces()
        {
            var mesh = LShape();

            var mesh3d = mesh.To3dMesh(new Plane(new Point3d(1, 2, 3), Vector3d.XAxis, Vector3d.YAxis));
            Assert.Equal(8, mesh3d.Vertices.Count);
            // The two triangles and two quads stay four faces, two of them quads.
            Assert.Equal(4, mesh3d.Faces.Count);
            Assert.Equal(2, mesh3d.Faces.QuadCount);
            Assert.Equal(new Point3f(1, 1, 5), mesh3d.Vertices[7]);

            var clone = mesh.Clone();
            Assert.NotSame(mesh, clone);
            // The clone is a different object with equal vertices and faces.
            Assert.Equal(mesh.Vertices, clone.Vertices);
            Assert.Equal(mesh.Faces, clone.Faces);

            // The JSON round trip is checked both with and without type names written into the
            // text.
            foreach (var typeNames in new[] { false, true })
            {
                var copy = JsonHelper.FromJson<Mesh2d>(mesh.ToJsonText(typeNames), typeNames);
                Assert.Equal(mesh.Vertices, copy.Vertices);
                Assert.Equal(mesh.Faces, copy.Faces);
                Assert.Equal(3, copy.GetArea(), 9);
            }
        }
    }
}

/*
 * Stores a planar mesh of triangle and quad faces over an indexed vertex list, and derives from it
 * the area, the area-weighted centre, area moments, boundary polygons and a Rhino 3d mesh. Both
 * constructors copy the vertices and faces and build the edge list at once, marking sides that
 * belong to only one face as naked. Area, mean and moments are computed on first request and
 * cached behind flags; GetMean needs GetArea, and AreaMoments needs GetMean. Splitted clones the
 * mesh and recursively subdivides the clone's faces down to a size limit, appending midpoint
 * vertices, then clears the caches and rebuilds the edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;
using MELLALOR.GALVARA.Extensions;
using Newtonsoft.Json;

using Rhino.Geometry;

using System.Diagnostics;

namespace MELLALOR.GALVARA.Meshing
{
    /// <summary>
    /// Class containing triangles and quad meshes groupped together.
    /// </summary>
    [DebuggerDisplay("Vertices:{Vertices.Count}, Faces:{Faces.Count}")]
    public class Mesh2d : ICloneable
    {
        /// <summary>
        /// Vertex positions, which faces refer to by 0-based index. Split appends new vertices at
        /// the end and never removes any, so existing indices stay valid.
        /// </summary>
        private List<Point2d> _vertices;
        /// <summary>
        /// Faces in insertion order; the tuple constructor puts all triangles before all quads.
        /// Split replaces the whole list.
        /// </summary>
        private List<Face2d> _faces;

        /// <summary>
        /// Cached area and area-weighted centre, valid only while their flags below are true.
        /// </summary>
        private Point2d _mean;
        private double _area;

        /// <summary>
        /// Totals from AreaMoments, with each face shifted to the mesh mean.
        /// </summary>
        private double _Ixx;
        private double _Iyy;
        private double _Ixy;

        /// <summary>
        /// One entry per face side, so a side shared by two faces appears twice, once for each
        /// face, with IsNaked false on both.
        /// </summary>
        private List<Edge2d> _edges;

        /// <summary>
        /// Each flag is set once its result is stored. Split clears all four, and Split with the
        /// splitters it calls is the only code that changes faces or vertices after construction.
        /// </summary>
        private bool _isAreaCalculated = false;
        private bool _isMeanCalculated = false;
        private bool _isAreamomentsCalculated = false;
        private bool _isEdgesAreDefined = false;

        #region Constructors
        /// <summary>
        /// Vertices are copied. Each face index must be below vertices.Length, because faces are
        /// not checked against the vertex list here.
        /// </summary>
        public Mesh2d((int A, int B, int C)[] triangleFaces, (int A, int B, int C, int D)[] quadFaces, Point2d[] vertices)
        {
            InitVertices(vertices);
            // Capacity covers both kinds, so the list does not grow while it is filled.
            _faces = new List<Face2d>(triangleFaces.Length + quadFaces.Length);

            for (int i = 0; i < triangleFaces.Length; i++)
            {
                (int A, int B, int C) = triangleFaces[i];
                _faces.Add(new Face2d(A, B, C));
            }
            for (int i = 0; i < quadFaces.Length; i++)
            {
                var (A, B, C, D) = quadFaces[i];
                _faces.Add(new Face2d(A, B, C, D));
            }
            // Edges are derived from the faces, so this must come after the faces are filled.
            InitEdges();
        }

        /// <summary>
        /// Used for deserialization; Edges is not serialized and is rebuilt here from the faces.
        /// </summary>
        [JsonConstructor]
        public Mesh2d(IReadOnlyList<Face2d> faces, IReadOnlyList<Point2d> vertices)
        {
            InitVertices(vertices);
            // ToList copies the faces, so the caller's list and this mesh do not share a list.
            _faces = faces.ToList();
            InitEdges();
        }
        #endregion

        #region Properties
        public IReadOnlyList<Point2d> Vertices { get => _vertices; }
        public IReadOnlyList<Face2d> Faces { get => _faces; }
        [JsonIgnore] public IReadOnlyList<Edge2d> Edges { get => _edges; }
        #endregion

        #region Methods

        /// <summary>
        /// Calculates the mean (center) of this mesh.
        /// </summary>
        /// <returns>The mean point of this mesh.</returns>
        public Point2d GetMean()
        {
            // Area-weighted centre: each counted face's midpoint is weighted by its share of the
            // total area. Example: faces of area 1 and 3 with midpoints (0,0) and (4,0) give a
            // total area of 4 and x = 1/4*0 + 3/4*4 = 3, so the mean is (3,0).
            if (!_isMeanCalculated)
            {
                double area = GetArea();
                double x = 0;
                double y = 0;
                for (int i = 0; i < _faces.Count; i++)
                {
                    double faceArea = GetFaceArea(i);
                    // The same test GetArea uses, so the weights of the counted faces add up to 1.
                    if (!double.IsNaN(faceArea) && !double.IsInfinity(faceArea))
                    {
                        var mid = GetFaceMid(i);
                        x += faceArea / area * mid.X;
                        y += faceArea / area * mid.Y;
                    }
                }
                _mean = new Point2d(x, y);
                _isMeanCalculated = true;
            }
            return _mean;
        }

        /// <summary>
        /// Calculates the total area of this mesh.
        /// </summary>
        /// <returns>The total area of this mesh.</returns>
        public double GetArea()
        {
            // Sums face areas but leaves out any that is NaN or infinite, so a single such face
            // does not turn the total into NaN.
            if (!_isAreaCalculated)
            {
                double area = 0;
                for (int i = 0; i < _faces.Count; i++)
                {
                    double faceArea = GetFaceArea(i);
                    if (!double.IsNaN(faceArea) && !double.IsInfinity(faceArea))
                    {
                        area += faceArea;
                    }
                }
                _area = area;
                _isAreaCalculated = true;
            }

            return _area;
        }

        /// <summary>
        /// Calculates face area for given face index.
        /// </summary>
        /// <param name="faceIndex">0-based index of the face.</param>
        /// <returns>The area of the face.</returns>
        public double GetFaceArea(int faceIndex)
        {
            // Dispatches on the face kind; a face that is not a quad is read as a triangle from A,
            // B and C.
            Face2d face = _faces[faceIndex];
            if (face.IsQuad)
            {
                return Quad2d.GetArea(_vertices[face.A], _vertices[face.B], _vertices[face.C], _vertices[face.D]);
            }
            else
            {
                return Triangle2d.GetArea(_vertices[face.A], _vertices[face.B], _vertices[face.C]);
            }
        }

        /// <summary>
        /// Calculates face area moments for given face index.
        /// </summary>
        /// <param name="faceIndex">0-based index of the face.</param>
        /// <returns>Ix, Iy, Ixy</returns>
        public (double Ixx, double Iyy, double Ixy) GetFaceAreaMoments(int faceIndex)
        {
            // Returns the face's own moments from Quad2d or Triangle2d; AreaMoments adds the shift
            // to the mesh mean.
            var face = _faces[faceIndex];
            if (face.IsQuad)
            {
                return Quad2d.GetAreaMoments(_vertices[face.A], _vertices[face.B], _vertices[face.C], _vertices[face.D]);
            }
            else
            {
                return Triangle2d.GetAreaMoments(_vertices[face.A], _vertices[face.B], _vertices[face.C]);
            }
        }

        /// <summary>
        /// Gets the center of a face.
        /// </summary>
        /// <param name="faceIndex">0-based face index.</param>
        /// <returns>The center 2d point of the face.</returns>
        public Point2d GetFaceMid(int faceIndex)
        {
            // This midpoint is the weight point of each face in GetMean and AreaMoments.
            Face2d face = _faces[faceIndex];
            if (face.IsQuad)
            {
                return Quad2d.GetMid(_vertices[face.A], _vertices[face.B], _vertices[face.C], _vertices[face.D]);
            }
            else
            {
                return Triangle2d.GetMid(_vertices[face.A], _vertices[face.B], _vertices[face.C]);
            }
        }

        /// <inheritdoc/>
        public Mesh2d Clone() => new Mesh2d(Faces, Vertices);
        /// <summary>
        /// Both Clone overloads go through the constructor, which copies the vertices and faces
        /// into fresh lists and starts with empty caches, so splitting the clone leaves this mesh
        /// unchanged.
        /// </summary>
        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Calculates the area moments of this mesh.
        /// </summary>
        /// <returns>Ix, Iy, Ixy</returns>
        public (double Ixx, double Iyy, double Ixy) AreaMoments()
        {
            // Parallel-axis sum: each face's own moments, plus its area times the squared offset
            // of its midpoint from the mesh mean. Ixx uses the y offset and Iyy the x offset, and
            // the product term is subtracted from Ixy. Example: a face of area 2 whose midpoint
            // lies 3 to the right of the mean adds 2*3*3 = 18 to Iyy and nothing to Ixx or Ixy
            // beyond its own moments.
            if (!_isAreamomentsCalculated)
            {
                double Iyy = 0.0;
                double Ixx = 0.0;
                double Ixy = 0.0;

                // GetMean calls GetArea in turn, so after the first call all three caches are
                // filled.
                Point2d mean = GetMean();
                for (int i = 0; i < _faces.Count; i++)
                {
                    var moments = GetFaceAreaMoments(i);

                    var faceMid = GetFaceMid(i);
                    var faceArea = GetFaceArea(i);

                    var dx = faceMid - mean;
                    double x = dx.X;
                    double y = dx.Y;

                    Ixx += moments.Ixx + faceArea * y * y;
                    Iyy += moments.Iyy + faceArea * x * x;
                    Ixy += moments.Ixy - faceArea * x * y;
                }
                _isAreamomentsCalculated = true;
                _Ixx = Ixx;
                _Iyy = Iyy;
                _Ixy = Ixy;
            }
            return (_Ixx, _Iyy, _Ixy);
        }
        #endregion

        #region Private methods
        private void InitVertices(IReadOnlyList<Point2d> vertices)
        {
            // Copies element by element into a new list, so later appends by Split never touch the
            // caller's collection.
            _vertices = new List<Point2d>(vertices.Count);
            for (int i = 0; i < vertices.Count; i++)
            {
                _vertices.Add(vertices[i]);
            }
        }

        private void InitEdges()
        {
            // Pairwise search, quadratic in the edge count. For each edge still naked, the first
            // other edge with the same two vertex indices, in either order, is marked shared
            // together with it. Indices are compared, not positions, so two vertices at one spot
            // with different indices make distinct edges.
            if (!_isEdgesAreDefined)
            {
                var edges = GetEdges(_faces);

                for (var i = 0; i < edges.Count; i++)
                {
                    var edge = edges[i];
                    // An edge already marked by an earlier partner is skipped.
                    if (!edge.IsNaked) continue;
                    for (int j = 0; j < edges.Count; j++)
                    {
                        if (j == i) continue;

                        var edge_ = edges[j];
                        // an edge shared with another edge is not naked
                        if (edge.P1 == edge_.P1 && edge.P2 == edge_.P2)
                        {
                            edge.IsNaked = false;
                            edge_.IsNaked = false;
                            break;
                        }
                        else if (edge.P1 == edge_.P2 && edge.P2 == edge_.P1)
                        {
                            edge.IsNaked = false;
                            edge_.IsNaked = false;
                            break;
                        }
                    }
                }

                _edges = edges;
                _isEdgesAreDefined = true;
            }
        }

        /// <summary>
        /// Calculates the boundaries of this mesh and returns outer and inner boundaries.
        /// </summary>
        /// <returns>Outer and inner boundaries.</returns>
        public List<Euclidean.Polygon2d> GetPolygons()
        {
            // The constructors and Split build the edges; they are rebuilt here only if undefined.
            if (!_isEdgesAreDefined)
            {
                InitEdges();
            }
            var paths = new List<List<Edge2d>>();
            var boundaries = new List<Edge2d>();

            // Boundary edges are the ones InitEdges left naked.
            for (var i = 0; i < _edges.Count; i++) if (_edges[i].IsNaked) boundaries.Add(_edges[i]);

            // Keyed by edge Index, which GetEdges makes unique, this records whether a boundary
            // edge already belongs to a path.
            var isInPath = new Dictionary<int, bool>(boundaries.Count);
            for (var i = 0; i < boundaries.Count; i++) isInPath[boundaries[i].Index] = false;
            // Each boundary edge not yet used starts a path, which grows greedily from the last
            // edge added.
            for (var i = 0; i < boundaries.Count; i++)
            {
                var edge = boundaries[i];
                var index = edge.Index;
                if (isInPath[index]) continue;
                isInPath[edge.Index] = true;
                var path = new List<Edge2d>();
                path.Add(edge);
                while (true)
                {
                    var found = false;
                    for (var j = 0; j < boundaries.Count; j++)
                    {
                        var edge_ = boundaries[j];
                        // discard itself
                        if (edge_.Index == edge.Index) continue;
                        if (isInPath[edge_.Index]) continue;
                        // Both branches take the first unused boundary edge that shares any
                        // endpoint with the current edge, in either direction, and continue from
                        // it. Example: with naked edges 0-1, 1-2, 2-3 and 3-0, starting at 0-1 the
                        // walk adds 1-2, 2-3 and 3-0, then finds nothing, and the path of four
                        // edges ends.
                        if (edge.P1 == edge_.P1 || edge.P2 == edge_.P2)
                        {
                            path.Add(edge_);
                            isInPath[edge_.Index] = true;
                            edge = edge_;
                            found = true;
                            break;
                        }
                        else if (edge.P1 == edge_.P2 || edge.P2 == edge_.P1)
                        {
                            path.Add(edge_);
                            isInPath[edge_.Index] = true;
                            edge = edge_;
                            found = true;
                            break;
                        }
                    }
                    // The path ends when no unused boundary edge touches the last one, whether or
                    // not it has come back to its start.
                    if (!found)
                    {
                        break;
                    }
                }

                paths.Add(path);
            }

            // Turns each edge path into a ring of points.
            return GeneratePolygons(paths);
        }

        private List<Polygon2d> GeneratePolygons(List<List<Edge2d>> paths)
        {
            var polygons = new List<Polygon2d>();
            foreach (var path in paths)
            {
                List<Point2d> pts = new List<Point2d>(path.Count);
                // Starts at the vertex the first two edges share. If they share none, walkPoint
                // stays at the first edge's P2 and no start point is added.
                var walkPoint = path[0].P2;
                var edge1 = path[0];
                var edge2 = path[1];
                if (edge1.P1 == edge2.P1)
                {
                    walkPoint = path[0].P1;
                    pts.Add(_vertices[path[0].P1]);
                }
                else if (edge1.P1 == edge2.P2)
                {
                    walkPoint = path[0].P1;
                    pts.Add(_vertices[path[0].P1]);
                }
                else if (edge1.P2 == edge2.P1)
                {
                    walkPoint = path[0].P2;
                    pts.Add(_vertices[path[0].P2]);
                }
                else if (edge1.P2 == edge2.P2)
                {
                    walkPoint = path[0].P2;
                    pts.Add(_vertices[path[0].P2]);
                }

                // Each later edge adds its endpoint opposite walkPoint and moves walkPoint there;
                // an edge that does not touch walkPoint adds nothing. Tracing the path 0-1, 1-2,
                // 2-3, 3-0: the start is vertex 1, then 2, 3 and 0 follow, giving v1, v2, v3, v0,
                // so the first edge's other end comes last.
                for (int i = 1; i < path.Count; i++)
                {
                    var edge = path[i];
                    var P1 = edge.P1;
                    var P2 = edge.P2;
                    if (walkPoint == P1)
                    {
                        pts.Add(_vertices[P2]);
                        walkPoint = P2;
                    }
                    else if (walkPoint == P2)
                    {
                        pts.Add(_vertices[P1]);
                        walkPoint = P1;
                    }
                }
                polygons.Add(new Polygon2d(pts));
            }
            return polygons;
        }

        private static List<Edge2d> GetEdges(List<Face2d> faces)
        {
            // index runs across all faces, so every edge gets a distinct Index; a triangle
            // followed by a quad gives 0 to 2 and then 3 to 6.
            var edges = new List<Edge2d>();
            int index = 0;
            for (int i = 0; i < faces.Count; i++)
            {
                var face = faces[i];
                // Quad sides follow A, B, C, D and back to A.
                if (face.IsQuad)
                {
                    int a = face.A;
                    int b = face.B;
                    int c = face.C;
                    int d = face.D;
                    edges.Add(new Edge2d(index, a, b));
                    edges.Add(new Edge2d(index + 1, b, c));
                    edges.Add(new Edge2d(index + 2, c, d));
                    edges.Add(new Edge2d(index + 3, d, a));
                    index += 4;
                }
                else
                {
                    // Triangle sides are taken in the order A, C, B, so they run A-C, C-B and B-A.
                    int a = face.A;
                    int b = face.C;
                    int c = face.B;
                    edges.Add(new Edge2d(index, a, b));
                    edges.Add(new Edge2d(index + 1, b, c));
                    edges.Add(new Edge2d(index + 2, c, a));
                    index += 3;
                }
            }
            return edges;
        }

        /// <summary>
        /// Vertex and face indices carry over one to one, and each face is copied as a quad or a
        /// triangle.
        /// </summary>
        public Rhino.Geometry.Mesh To3dMesh(Plane plane)
        {
            Rhino.Geometry.Mesh mesh = new Rhino.Geometry.Mesh();

            for (int i = 0; i < _vertices.Count; i++)
            {
                var p = _vertices[i];
                // PointAt(u, v, w) is origin + u*XAxis + v*YAxis + w*ZAxis, so a 2d point (x, y)
                // lands at origin - x*YAxis + y*ZAxis, in the plane spanned by the plane's Y axis
                // and its normal. Example: (2, 5) maps to origin - 2*YAxis + 5*ZAxis.
                mesh.Vertices.Add(plane.PointAt(0, -p.X, p.Y));
            }

            for (int i = 0; i < _faces.Count; i++)
            {
                var f = _faces[i];
                if (f.IsQuad)
                {
                    mesh.Faces.AddFace(new MeshFace(f.A, f.B, f.C, f.D));
                }
                else
                {
                    mesh.Faces.AddFace(new MeshFace(f.A, f.B, f.C));
                }
            }
            return mesh;
        }

        /// <summary>
        /// Creates a new mesh and Splits it with given max size.
        /// </summary>
        /// <param name="maxSize">Maximum size for mesh.</param>
        /// <returns>Splitted mesh.</returns>
        public Mesh2d Splitted(double maxSize)
        {
            // Splits a copy, so this mesh and its caches stay as they are.
            var mesh = Clone();
            mesh.Split(maxSize);
            return mesh;
        }

        /// <summary>
        /// Split this mesh faces with given max size.
        /// </summary>
        /// <param name="maxSize">Maximum size for mesh.</param>
        private void Split(double maxSize)
        {
            var faces = new Face2d[_faces.Count];
            // Snapshot the original faces and start the list anew; the recursive splitters add
            // each face within maxSize, split or not, once.
            _faces.CopyTo(faces);
            _faces.Clear();

            for (int i = 0; i < faces.Length; i++)
            {
                var face = faces[i];
                if (face.IsQuad)
                {
                    // Each original face goes through a recursive splitter; a face for which
                    // neither IsQuad nor IsTriangle holds is not added back.
                    SplitQuadRecursive(face, maxSize);
                }
                else if (face.IsTriangle)
                {
                    SplitTriangleRecursive(face, maxSize);
                }
            }

            // Runs backwards so RemoveAt does not shift the faces still to be checked. This
            // removes every face above maxSize.
            for (var i = _faces.Count - 1; i >= 0; i--)
            {
                var face = _faces[i];
                if (face.IsQuad)
                {
                    var aq = new Quad2d(_vertices[face.A], _vertices[face.B], _vertices[face.C], _vertices[face.D]);
                    if (aq.Width > maxSize || aq.Heigth > maxSize)
                    {
                        _faces.RemoveAt(i);
                    }
                }
                else if (face.IsTriangle)
                {
                    var at = new Triangle2d(_vertices[face.A], _vertices[face.B], _vertices[face.C]);
                    if (at.Width > maxSize || at.Heigth > maxSize)
                    {
                        _faces.RemoveAt(i);
                    }
                }
            }

            // Faces and vertices have changed, so the cached area, mean, moments and edges are
            // cleared. InitEdges rebuilds the edges at once, and the others are rebuilt on the
            // next request.
            _isAreaCalculated = false;
            _isMeanCalculated = false;
            _isAreamomentsCalculated = false;
            _isEdgesAreDefined = false;
            InitEdges();
        }

        private void SplitQuadRecursive(Face2d face, double maxSize)
        {
            var quad = new Quad2d(_vertices[face.A], _vertices[face.B], _vertices[face.C], _vertices[face.D]);
            // Base case: a quad within maxSize in both Width and Heigth is kept as it is.
            if (quad.Width <= maxSize && quad.Heigth <= maxSize)
            {
                _faces.Add(face);
                return;
            }

            // index + 1 and index + 2 are the indices the next two appended vertices receive; with
            // 10 vertices, index is 9 and the new midpoints get 10 and 11.
            int index = _vertices.Count - 1;
            // Midpoints of sides AB, BC, CD and DA.
            Point2d m1 = (quad.A + quad.B) / 2;
            Point2d m2 = (quad.B + quad.C) / 2;
            Point2d m3 = (quad.C + quad.D) / 2;
            Point2d m4 = (quad.D + quad.A) / 2;

            // Corner angles at A, B, C and D, each between the two sides that meet there.
            double a1 = Math.Abs((quad.B - quad.A).AngleTo(quad.D - quad.A));
            double a2 = Math.Abs((quad.A - quad.B).AngleTo(quad.C - quad.B));
            double a3 = Math.Abs((quad.B - quad.C).AngleTo(quad.D - quad.C));
            double a4 = Math.Abs((quad.A - quad.D).AngleTo(quad.C - quad.D));
            double splitAngle = Math.PI / 3; // 1.047
            // With no corner sharper than 60 degrees, the quad is cut into two quads across the
            // shorter of its two midpoint lines. Example: A(0,0), B(4,0), C(4,2), D(0,2) gives
            // m1(2,0) and m3(2,2), so v1 = 2 and v2 = 4, and the cut runs along x = 2 into two 2
            // by 2 squares.
            if (a1 >= splitAngle && a2 >= splitAngle && a3 >= splitAngle && a4 >= splitAngle)
            {
                var v1 = m1.DistanceTo(m3);
                var v2 = m2.DistanceTo(m4);
                if (v1 <= v2)
                {
                    _vertices.Add(m1);
                    _vertices.Add(m3);
                    var i1 = index + 1;
                    var i2 = index + 2;
                    // Sub-quads B, C, m3, m1 and A, m1, m3, D share the cut m1-m3; in the
                    // rectangle example both keep the original winding.
                    var subface1 = new Face2d(face.B, face.C, i2, i1);
                    var subface2 = new Face2d(face.A, i1, i2, face.D);
                    SplitQuadRecursive(subface1, maxSize);
                    SplitQuadRecursive(subface2, maxSize);
                }
                else
                {
                    _vertices.Add(m2);
                    _vertices.Add(m4);
                    var i1 = index + 1;
                    var i2 = index + 2;
                    // Cut along m2-m4 instead, giving sub-quads B, m2, m4, A and m2, C, D, m4.
                    var subface1 = new Face2d(face.B, i1, i2, face.A);
                    var subface2 = new Face2d(i1, face.C, face.D, i2);
                    SplitQuadRecursive(subface1, maxSize);
                    SplitQuadRecursive(subface2, maxSize);
                }
            }
            else
            {
                // With a sharp corner, the midpoints of diagonals AC and BD are tested against the
                // quad outline to choose the cut.
                var polygon = new Polygon2d(new[] { quad.A, quad.B, quad.C, quad.D });
                var center = (quad.A + quad.C) / 2;
                var m5 = (quad.B + quad.D) / 2;
                bool o1 = polygon.EnclosesPoint(center);
                bool o2 = polygon.EnclosesPoint(m5);
                // Both midpoints are inside: cut across the shorter midpoint line, as in the
                // branch above.
                if (o1 && o2)
                {
                    var v1 = m1.DistanceTo(m3);
                    var v2 = m2.DistanceTo(m4);
                    if (v1 <= v2)
                    {
                        _vertices.Add(m1);
                        _vertices.Add(m3);
                        var i1 = index + 1;
                        var i2 = index + 2;
                        var subface1 = new Face2d(face.B, face.C, i2, i1);
                        var subface2 = new Face2d(face.A, i1, i2, face.D);
                        SplitQuadRecursive(subface1, maxSize);
                        SplitQuadRecursive(subface2, maxSize);
                    }
                    else
                    {
                        _vertices.Add(m2);
                        _vertices.Add(m4);
                        var i1 = index + 1;
                        var i2 = index + 2;
                        var subface1 = new Face2d(face.B, i1, i2, face.A);
                        var subface2 = new Face2d(i1, face.C, face.D, i2);
                        SplitQuadRecursive(subface1, maxSize);
                        SplitQuadRecursive(subface2, maxSize);
                    }
                }
                else if (o1 && !o2)
                {
                    // Only AC's midpoint is inside: split along diagonal AC into triangles A, B, C
                    // and C, D, A, which go on to the triangle splitter.
                    var subface1 = new Face2d(face.A, face.B, face.C);
                    var subface2 = new Face2d(face.C, face.D, face.A);
                    SplitTriangleRecursive(subface1, maxSize);
                    SplitTriangleRecursive(subface2, maxSize);
                }
                else
                {
                    // Also when neither midpoint is inside, as in a crossing quad.
                    var subface1 = new Face2d(face.A, face.B, face.D);
                    var subface2 = new Face2d(face.D, face.B, face.C);
                    SplitTriangleRecursive(subface1, maxSize);
                    SplitTriangleRecursive(subface2, maxSize);
                }
            }
        }

        private void SplitTriangleRecursive(Face2d face, double maxSize)
        {
            var triangle = new Triangle2d(_vertices[face.A], _vertices[face.B], _vertices[face.C]);
            // Base case, as for quads.
            if (triangle.Width <= maxSize && triangle.Heigth <= maxSize)
            {
                _faces.Add(face);
                return;
            }

            // Midpoints of sides P1P2, P2P3 and P3P1, that is AB, BC and CA; only the ones a case
            // needs are appended.
            Point2d m1 = (triangle.P1 + triangle.P2) / 2;
            Point2d m2 = (triangle.P2 + triangle.P3) / 2;
            Point2d m3 = (triangle.P3 + triangle.P1) / 2;

            // index + k is the index of the k-th vertex appended below.
            int index = _vertices.Count - 1;
            double a1 = Math.Abs((triangle.P2 - triangle.P1).AngleTo(triangle.P3 - triangle.P1));
            double a2 = Math.Abs((triangle.P1 - triangle.P2).AngleTo(triangle.P3 - triangle.P2));
            double a3 = Math.Abs((triangle.P2 - triangle.P3).AngleTo(triangle.P1 - triangle.P3));
            // A threshold of 2π/7, about 0.898 radians or 51.4 degrees. The cases are sorted by
            // which corners reach it, and on ties the first matching case wins.
            double splitAngle = 2 * Math.PI / 7;
            // Only the corner at A is wide: halve the triangle from A to the midpoint of BC,
            // giving A, B, m2 and A, m2, C.
            if (a1 >= splitAngle && a2 <= splitAngle && a3 <= splitAngle)
            {
                _vertices.Add(m2);
                var i1 = index + 1;
                var subface1 = new Face2d(face.A, face.B, i1);
                var subface2 = new Face2d(face.A, i1, face.C);
                SplitTriangleRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
            }
            else if (a2 >= splitAngle && a1 <= splitAngle && a3 <= splitAngle)
            {
                // Only B is wide: cut from B to the midpoint of CA, giving B, C, m3 and B, m3, A.
                _vertices.Add(m3);
                var i1 = index + 1;
                var subface1 = new Face2d(face.B, face.C, i1);
                var subface2 = new Face2d(face.B, i1, face.A);
                SplitTriangleRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
            }
            else if (a3 >= splitAngle && a2 <= splitAngle && a1 <= splitAngle)
            {
                // Only C is wide: cut from C to the midpoint of AB, giving C, A, m1 and C, m1, B.
                _vertices.Add(m1);
                var i1 = index + 1;
                var subface1 = new Face2d(face.C, face.A, i1);
                var subface2 = new Face2d(face.C, i1, face.B);
                SplitTriangleRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
            }
            else if (a1 <= splitAngle && a2 >= splitAngle && a3 >= splitAngle)
            {
                // A is narrow and B and C are wide: cut off corner A along m1-m3, leaving quad C,
                // B, m1, m3 for the quad splitter and triangle A, m1, m3.
                _vertices.Add(m1);
                _vertices.Add(m3);
                var i1 = index + 1;
                var i2 = index + 2;
                var subface1 = new Face2d(face.C, face.B, i1, i2);
                var subface2 = new Face2d(face.A, i1, i2);
                SplitQuadRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
            }
            else if (a2 <= splitAngle && a3 >= splitAngle && a1 >= splitAngle)
            {
                // B is narrow: cut off corner B along m1-m2, leaving quad C, A, m1, m2 and
                // triangle B, m1, m2.
                _vertices.Add(m1);
                _vertices.Add(m2);
                var i1 = index + 1;
                var i2 = index + 2;
                var subface1 = new Face2d(face.C, face.A, i1, i2);
                var subface2 = new Face2d(face.B, i1, i2);
                SplitQuadRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
            }
            else if (a3 <= splitAngle && a1 >= splitAngle && a2 >= splitAngle)
            {
                // C is narrow: cut off corner C along m3-m2. Here i1 is m3 and i2 is m2, giving
                // quad B, A, m3, m2 and triangle C, m2, m3.
                _vertices.Add(m3);
                _vertices.Add(m2);
                var i1 = index + 1;
                var i2 = index + 2;
                var subface1 = new Face2d(face.B, face.A, i1, i2);
                var subface2 = new Face2d(face.C, i2, i1);
                SplitQuadRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
            }
            else if (a1 >= splitAngle && a2 >= splitAngle && a3 >= splitAngle)
            {
                // All three corners are wide: six triangles, each joining a corner, the centre and
                // the midpoint of one adjacent side. Indices: i1 is the centre, i2 the AB
                // midpoint, i3 the BC midpoint and i4 the CA midpoint.
                var center = triangle.Mid;
                _vertices.Add(center);
                _vertices.Add(m1);
                _vertices.Add(m2);
                _vertices.Add(m3);
                var i1 = index + 1;
                var i2 = index + 2;
                var i3 = index + 3;
                var i4 = index + 4;
                var subface1 = new Face2d(face.A, i1, i2);
                var subface2 = new Face2d(face.A, i1, i4);
                var subface3 = new Face2d(face.B, i1, i2);
                var subface4 = new Face2d(face.B, i1, i3);
                var subface5 = new Face2d(face.C, i1, i3);
                var subface6 = new Face2d(face.C, i1, i4);
                SplitTriangleRecursive(subface1, maxSize);
                SplitTriangleRecursive(subface2, maxSize);
                SplitTriangleRecursive(subface3, maxSize);
                SplitTriangleRecursive(subface4, maxSize);
                SplitTriangleRecursive(subface5, maxSize);
                SplitTriangleRecursive(subface6, maxSize);
            }
        }
        #endregion
    }
}

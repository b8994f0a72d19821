using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Rhino.Geometry;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Euclidean
{
    /// <summary>
    /// Represents a closed planar polygon in 3D space.
    /// </summary>
    /// <remarks>
    /// The polygon is a list of points with line segments joining the points; the last point
    /// is joined back to the first one, so the polygon defines a closed region.
    /// </remarks>
    public class PlanarPolygon3d : IReadOnlyList<Point3d>, ICloneable
    {
        /// <summary>
        /// Only this list is written to JSON. Segments, normal, plane and the 2D polygon are
        /// rebuilt from it on load.
        /// </summary>
        [JsonProperty("Points")] private List<Point3d> _points { get; set; } = new List<Point3d>();
        private List<Line> _segments = new List<Line>();
        private Polygon2d _polygon2d;
        private Polyline _polyline;
        private Vector3d _normal;
        private Plane _plane;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlanarPolygon3d"/> class.
        /// Copies the vertices to the internal member, if the max allowed distance to plane is not exceeded.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown if the vertices are not coplanar.</exception>
        /// <param name="points">The three-dimensional, coplanar vertices of the polygon.</param>
        /// <param name="coplanarTolerance">Max. distance to the plane, where the vertices are considered coplanar.</param>
        public PlanarPolygon3d(IReadOnlyList<Point3d> points, double coplanarTolerance)
        {
            // Coplanarity is tested on the points as given, before duplicates are removed.
            // Non-coplanar input throws ArgumentException.
            if (!points.AreCoplanar(coplanarTolerance))
            {
                throw new ArgumentException("The polygon could not be created. The provided points are not coplanar.");
            }
            CoplanarTolerance = coplanarTolerance;
            // Drops repeated neighbours and a closing copy of the first point, e.g. [P0, P1, P1,
            // P2, P0] becomes [P0, P1, P2]. InitLines then closes the ring itself.
            _points = RemoveSequentialDuplicates(points, true, 1e-6);
            InitLines();
            // Must run after InitLines, which fills _segments. Throws ArgumentException when two
            // segments cross.
            CheckIntersections(_segments);
            _normal = points.Normal();
            _polyline = new Polyline(points);
            // The plane's origin is the first kept vertex. The 2D polygon behind Area and Length
            // lies in this plane.
            var plane = new Plane(_points[0], _normal);
            _plane = plane;
            _polygon2d = _polyline.ToPolygon2d(plane);
        }

        /// <summary>
        /// Used on JSON load. The coplanarity check is skipped and CoplanarTolerance is 0, but
        /// duplicates are still removed and crossings still checked.
        /// </summary>
        [JsonConstructor]
        private PlanarPolygon3d(List<Point3d> values)
        {
            CoplanarTolerance = 0.0;
            _points = RemoveSequentialDuplicates(values, true, 1e-6);
            InitLines();
            CheckIntersections(_segments);
            _normal = values.Normal();
            _polyline = new Polyline(values);
            var plane = new Plane(_points[0], _normal);
            _plane = plane;
            _polygon2d = _polyline.ToPolygon2d(plane);
        }

        /// <summary>
        /// Gets the number of vertices in the polygon.
        /// </summary>
        [JsonIgnore]
        public int Count => _points.Count;

        /// <summary>
        /// Gets the vertex at the specified index.
        /// </summary>
        /// <param name="index">The index of the vertex.</param>
        public Point3d this[int index] => _points[index];

        /// <summary>
        ///  Gets the segments forming this polygon.
        /// </summary>
        [JsonIgnore] 
        public IReadOnlyList<Line> Lines => _segments;

        /// <summary>
        /// Gets the normal vector of the polygon.
        /// </summary>
        [JsonIgnore]
        public Vector3d Normal => _normal;

        /// <summary>
        /// Gets the polygon as a polyline.
        /// </summary>
        [JsonIgnore]
        public Polyline Polyline => _polyline;

        /// <summary>
        /// Gets the vertices of this polygon.
        /// </summary>
        public IReadOnlyList<Point3d> Points => _points;

        /// <summary>
        /// Gets the max. distance to the polygons plane, where vertices are considered coplanar.
        /// </summary>
        public double CoplanarTolerance { get; private set; }

        /// <summary>
        /// Calculates the area of this polygon by projecting it to its own plane.
        /// </summary>
        /// <remarks>
        /// Negative area values are possible, depending of the orientation of the polygon.
        /// </remarks>
        /// <returns>Area of this polygon.</returns>
        public double Area()
        {
            return _polygon2d.Area();
        }

        /// <summary>
        /// Calculates the length of this polygon by projecting it to its own plane and summing the line lengths.
        /// </summary>
        /// <returns>Length of this polygon.</returns>
        public double Length()
        {
            return _polygon2d.Length();
        }

        /// <summary>
        /// Returns an enumerator of the points in this polygon.
        /// </summary>
        /// <returns>An enumerator object.</returns>
        public IEnumerator<Point3d> GetEnumerator()
        {
            return _points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _points.GetEnumerator();
        }

        /// <summary>
        /// n vertices give n segments, the last joining the final vertex back to the first. A
        /// single vertex gives one zero-length segment.
        /// </summary>
        private void InitLines()
        {
            var segments = new List<Line>(_points.Count);
            for (int i = 0; i < _points.Count - 1; i++)
            {
                var l = new Line(_points[i], _points[i + 1]);
                segments.Add(l);
            }
            segments.Add(new Line(_points[_points.Count - 1], _points[0]));
            _segments = segments;
        }

        //Compares adjacent and non-adjacent segments for intersection
        internal static void CheckIntersections(IList<Line> segments)
        {
            // Every ordered pair is tested, so each crossing can be found twice. The first one
            // found decides the indices in the message.
            for (var i = 0; i < segments.Count; i++)
            {
                var segment = segments[i];
                for (var j = 0; j < segments.Count; j++)
                {
                    if (i == j) continue;  // both are the same
                    // Skipping joined pairs keeps neighbours that share a vertex from counting as
                    // a crossing.
                    if (segment.AreJoined(segments[j], 1e-6)) continue;  // shares an end point
                    if (segment.IntersectionBetween(segments[j], 1e-6).Item1)
                    {
                        throw new ArgumentException($"The polyline could not be created. Segments {i} and {j} intersect.");
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new <see cref="PlanarPolygon3d"/> object that is a copy of the current instance.
        /// </summary>
        /// <returns>A copy of the current polygon object.</returns>
        public object Clone()
        {
            // The points already passed the coplanarity check (or came from JSON, with
            // CoplanarTolerance 0, which ordinary rounding would fail), so the copy only rebuilds
            // its derived data and keeps the tolerance.
            return new PlanarPolygon3d(_points) { CoplanarTolerance = CoplanarTolerance };
        }

        /// <summary>
        /// Needs at least one vertex, since vertices[0] is read unconditionally. Each point is
        /// compared with the last kept point, so a run of near-equal points collapses to its first.
        /// </summary>
        internal static List<Point3d> RemoveSequentialDuplicates(IReadOnlyList<Point3d> vertices, bool wrap = false, double tolerance = 1e-6)
        {
            var result = new List<Point3d> { vertices[0] };
            for (var i = 1; i < vertices.Count; i++)
            {
                var a = vertices[i];
                var b = result[result.Count - 1];
                if (a.IsAlmostEqualTo(b, tolerance)) continue;
                // With wrap set, the final input point is also dropped when it matches the first
                // one.
                if (wrap && i == vertices.Count - 1)
                {
                    if (a.IsAlmostEqualTo(vertices[0], tolerance)) continue;
                }

                result.Add(a);
            }
            return result;
        }
    }
}

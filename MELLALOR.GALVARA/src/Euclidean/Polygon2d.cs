using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace MELLALOR.GALVARA.Euclidean
{
    /// <summary>
    /// A closed polygon in the plane; the last vertex is joined back to the first.
    /// </summary>
    public class Polygon2d
    {
        private readonly Point2d[] _vertices;

        public Polygon2d(IReadOnlyList<Point2d> vertices)
        {
            _vertices = new Point2d[vertices.Count];
            for (int i = 0; i < vertices.Count; i++)
                _vertices[i] = vertices[i];
        }

        public IReadOnlyList<Point2d> Vertices => _vertices;

        /// <summary>
        /// Shoelace area: positive for a counter-clockwise polygon, negative for a clockwise one.
        /// </summary>
        public double Area()
        {
            double sum = 0;
            for (int i = 0; i < _vertices.Length; i++)
            {
                var a = _vertices[i];
                var b = _vertices[(i + 1) % _vertices.Length];
                sum += a.X * b.Y - b.X * a.Y;
            }
            return sum / 2;
        }

        /// <summary>
        /// The perimeter, closing segment included.
        /// </summary>
        public double Length()
        {
            double length = 0;
            for (int i = 0; i < _vertices.Length; i++)
                length += _vertices[i].DistanceTo(_vertices[(i + 1) % _vertices.Length]);
            return length;
        }

        /// <summary>
        /// Even-odd test: a ray from the point to +X crosses the outline an odd number of times
        /// when the point is inside.
        /// </summary>
        public bool EnclosesPoint(Point2d point)
        {
            bool inside = false;
            for (int i = 0, j = _vertices.Length - 1; i < _vertices.Length; j = i++)
            {
                var a = _vertices[i];
                var b = _vertices[j];
                if ((a.Y > point.Y) != (b.Y > point.Y) &&
                    point.X < a.X + (point.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                    inside = !inside;
            }
            return inside;
        }

        /// <summary>
        /// Second moments of area about the polygon's centroid: Ixx = ∫y²dA, Iyy = ∫x²dA and
        /// Ixy = −∫xy dA, the same for either winding.
        /// </summary>
        public (double Ixx, double Iyy, double Ixy) AreaMoments()
        {
            // Coordinates are taken from the first vertex to keep the sums small.
            var o = _vertices[0];
            double a = 0, cx = 0, cy = 0, ix = 0, iy = 0, pxy = 0;
            for (int i = 0; i < _vertices.Length; i++)
            {
                var p = _vertices[i] - o;
                var q = _vertices[(i + 1) % _vertices.Length] - o;
                double cross = p.X * q.Y - q.X * p.Y;
                a += cross / 2;
                cx += (p.X + q.X) * cross / 6;
                cy += (p.Y + q.Y) * cross / 6;
                ix += (p.Y * p.Y + p.Y * q.Y + q.Y * q.Y) * cross / 12;
                iy += (p.X * p.X + p.X * q.X + q.X * q.X) * cross / 12;
                pxy += (p.X * q.Y + 2 * p.X * p.Y + 2 * q.X * q.Y + q.X * p.Y) * cross / 24;
            }
            cx /= a;
            cy /= a;
            double sign = Math.Sign(a);
            return (sign * (ix - a * cy * cy), sign * (iy - a * cx * cx), -sign * (pxy - a * cx * cy));
        }
    }
}

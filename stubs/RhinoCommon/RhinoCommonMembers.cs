// A stand-in for the RhinoCommon members that Rhino3dm lacks and the plug-in calls, not
// RhinoCommon: Plane.FitPlaneToPoints and Mesh.CreateFromClosedPolyline, as static extension
// members so that the calls compile as written.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Rhino.Geometry
{
    public static class RhinoCommonMembers
    {
        extension(Plane)
        {
            /// <summary>
            /// The least-squares plane: its origin is the mean of the points and its normal runs
            /// along their least spread. Fewer than three points fail.
            /// </summary>
            public static PlaneFitResult FitPlaneToPoints(IEnumerable<Point3d> points, out Plane plane)
            {
                var list = points.ToList();
                plane = Plane.Unset;
                if (list.Count < 3) return PlaneFitResult.Failure;

                var mean = new Point3d(list.Average(p => p.X), list.Average(p => p.Y), list.Average(p => p.Z));
                var covariance = Matrix<double>.Build.Dense(3, 3);
                foreach (var p in list)
                {
                    var d = Vector<double>.Build.DenseOfArray(new[] { p.X - mean.X, p.Y - mean.Y, p.Z - mean.Z });
                    covariance += d.OuterProduct(d);
                }
                // A symmetric decomposition sorts the eigenvalues up, so the first vector is the normal.
                var normal = covariance.Evd(Symmetricity.Symmetric).EigenVectors.Column(0);
                plane = new Plane(mean, new Vector3d(normal[0], normal[1], normal[2]));
                return PlaneFitResult.Success;
            }
        }

        extension(Mesh)
        {
            /// <summary>
            /// Covers the area of a closed polyline, convex or concave, with triangles whose
            /// corners are its points, turned as the polyline runs. Null when the polyline is not
            /// closed, has fewer than three distinct points, encloses no area or cannot be cut into
            /// triangles, as when it crosses itself.
            /// </summary>
            public static Mesh CreateFromClosedPolyline(Polyline polyline)
            {
                if (polyline == null || !polyline.IsClosed) return null;
                var points = new List<Point3d>();
                foreach (var p in polyline.Take(polyline.Count - 1))
                    if (points.Count == 0 || points[points.Count - 1] != p) points.Add(p);
                if (points.Count > 1 && points[points.Count - 1] == points[0]) points.RemoveAt(points.Count - 1);
                if (points.Count < 3) return null;

                // Newell's normal follows the winding, so the points run counter-clockwise in a
                // frame (u, v) about it.
                var normal = Vector3d.Zero;
                for (int i = 0; i < points.Count; i++)
                {
                    Point3d a = points[i], b = points[(i + 1) % points.Count];
                    normal += new Vector3d((a.Y - b.Y) * (a.Z + b.Z), (a.Z - b.Z) * (a.X + b.X), (a.X - b.X) * (a.Y + b.Y));
                }
                if (!normal.Unitize()) return null;
                var u = Vector3d.CrossProduct(Math.Abs(normal.X) < 0.9 ? Vector3d.XAxis : Vector3d.YAxis, normal);
                u.Unitize();
                var v = Vector3d.CrossProduct(normal, u);
                var flat = points.Select(p => new Point2d(u * (p - Point3d.Origin), v * (p - Point3d.Origin))).ToList();

                var mesh = new Mesh();
                foreach (var p in points) mesh.Vertices.Add(p);
                // Ear clipping: cut off a convex corner whose triangle holds no other corner.
                var open = Enumerable.Range(0, points.Count).ToList();
                while (open.Count > 3)
                {
                    int ear = Enumerable.Range(0, open.Count).FirstOrDefault(i => IsEar(flat, open, i), -1);
                    if (ear < 0) return null;
                    mesh.Faces.AddFace(open[(ear + open.Count - 1) % open.Count], open[ear], open[(ear + 1) % open.Count]);
                    open.RemoveAt(ear);
                }
                mesh.Faces.AddFace(open[0], open[1], open[2]);
                return mesh;
            }
        }

        private static double Cross(Point2d o, Point2d a, Point2d b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        private static bool IsEar(List<Point2d> flat, List<int> open, int i)
        {
            Point2d a = flat[open[(i + open.Count - 1) % open.Count]], b = flat[open[i]], c = flat[open[(i + 1) % open.Count]];
            if (Cross(a, b, c) <= 0) return false;
            return open.Where((_, j) => Math.Abs(j - i) > 1 && Math.Abs(j - i) < open.Count - 1)
                       .All(k => Cross(a, b, flat[k]) < 0 || Cross(b, c, flat[k]) < 0 || Cross(c, a, flat[k]) < 0);
        }
    }
}

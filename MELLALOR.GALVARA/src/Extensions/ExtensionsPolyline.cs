/*
 * Translation, normal and 2D-projection helpers for Rhino polylines. GetMoved builds new polylines
 * point by point rather than changing the input, and its float and array overloads all funnel into
 * the single-polyline Vector3d version. Normal uses the same edge sum as the point-list Normal.
 * ToPolygon2d maps each vertex through a transform built from a plane before dropping Z.
 */
using Rhino.Collections;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Linq;
using MELLALOR.GALVARA.Euclidean;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsPolyline
    {

        public static Polyline GetMoved(this Polyline polyline, Vector3d moveVector)
        {
            // The capacity only reserves space; points are added one by one, so the count matches
            // the source.
            Polyline newPolyline = new Polyline(polyline.Count);
            for (int i = 0; i < polyline.Count; i++)
            {

                Point3d point = polyline[i];
                Vector3d newPoint = point.ToVector3d() + moveVector;
                newPolyline.Add(newPoint.X, newPoint.Y, newPoint.Z);
            }
            return newPolyline;
        }

        public static Polyline GetMoved(this Polyline polyline, Vector3f moveVector) => polyline.GetMoved(moveVector.ToVector3d());

        public static Polyline[] GetMoved(this Polyline[] polylines, Vector3d moveVector)
        {
            Polyline[] newpolylines = new Polyline[polylines.Length];
            for (int i = 0; i < polylines.Length; i++)
            {
                newpolylines[i] = polylines[i].GetMoved(moveVector);
            }
            return newpolylines;
        }

        public static Polyline[] GetMoved(this Polyline[] polylines, Vector3f moveVector) => polylines.GetMoved(moveVector.ToVector3d());

        /// <summary>
        /// A closed polyline repeats its first point at the end. That zero-length wrap edge adds
        /// nothing, so the open and closed forms give the same normal.
        /// </summary>
        public static Vector3d Normal(this Polyline polyline)
        {
            Vector3d avgNormal = new Vector3d();

            for (int i = 0; i < polyline.Count; i++)
            {
                Point3d start = polyline[i];
                Point3d end = polyline[(i + 1) % polyline.Count];

                avgNormal.X += (start.Y - end.Y) * (start.Z + end.Z);
                avgNormal.Y += (start.Z - end.Z) * (start.X + end.X);
                avgNormal.Z += (start.X - end.X) * (start.Y + end.Y);
            }

            return avgNormal.Normalized();
        }
        public static Polygon2d ToPolygon2d(this Polyline polyline, Plane plane)
        {
            // The transform comes from the plane's origin, X axis and Z axis; only the X and Y of
            // each mapped point are kept.
            Transform change = ExtensionsTransform.From(plane.Origin, plane.XAxis, plane.ZAxis);
            Point2d[] points = new Point2d[polyline.Count];
            for (int i = 0; i < polyline.Count; i++)
            {
                Point3d p = polyline[i];
                Point3d cp = change * p;

                points[i] = cp.ToPoint2d();
            }
            return new Polygon2d(points);
        }
    }
}

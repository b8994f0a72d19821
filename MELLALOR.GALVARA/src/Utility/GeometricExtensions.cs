using System;
using Rhino.Geometry;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Utility
{
    public static class GeometricExtensions
    {

        /// <summary>
        /// Uses the line's normalized direction as the x-axis of the plane and establishes the y-axis using the 
        /// global z-axis and the normalized direction of the line. The plane can be rotated about the 
        /// line's direction.
        /// </summary>
        /// <param name="line">Line where the plane will be based on</param>
        /// <param name="rotation">The rotation angle about the line's direction</param>
        public static Plane GetBeamPlane(this Line line, double rotation = 0) => GetBeamPlane(line.From, line.Direction, rotation);

        public static bool IsColumn(this Point3d origin, Vector3d direction) => direction.IsParallelTo(Vector3d.ZAxis, 0.001) != 0;

        public static Plane GetBeamPlane(this Point3d origin, Vector3d direction, double rotation = 0)
        {
            if (IsColumn(origin, direction))
                return GetColumnPlane(origin, direction, rotation);

            var normalized = direction.Normalized();
            var y = Vector3d.CrossProduct(Vector3d.ZAxis, normalized).Normalized();
            var plane = new Plane(origin, normalized, y);
            plane.Rotate(rotation, normalized);
            return plane;
        }

        public static Plane GetColumnPlane(this Point3d origin, Vector3d direction, double rotation = 0)
        {
            if (direction.Z >= 0)
            {
                var normalized = direction.Normalized();
                var y = Vector3d.CrossProduct(-Vector3d.XAxis, normalized).Normalized(); // more appropriate -X-axis as the orientation can flip if X is used
                var plane = new Plane(origin, normalized, y);
                plane.Rotate(rotation, normalized);
                return plane;
            }
            else
            {
                var normalized = direction.Normalized();
                var y = Vector3d.CrossProduct(Vector3d.XAxis, normalized).Normalized();
                var plane = new Plane(origin, normalized, y);
                plane.Rotate(rotation, normalized);
                return plane;
            }
        }

        /// <summary>
        /// Changes the orientation of the plane and moves the mesh according to the yz-values. 
        /// </summary>
        /// <param name="mesh">Mesh to move</param>
        /// <param name="plane">Plane's orientation is changed</param>
        /// <param name="x">Offset from plane's origin in the direction of the y-axis</param>
        /// <param name="y">Offset from plane's origin in the direction of the z-axis</param>
        private static Mesh GetOffsetMesh(this Mesh mesh, Plane plane, float x, float y)
        {
            var localPlane = plane;
            localPlane.Origin = Point3d.Origin; // allows getting plane's direction in local space
            var direction = localPlane.PointAt(0, x, y); // giving direction from plane's origin
            return mesh.GetMoved(direction.ToVector3f()); // can be used with a copy of a mesh
        }

        /// <summary>
        /// Changes the orientation of the plane and moves the polylines according to the yz-values. 
        /// </summary>
        /// <param name="polylines">The polylines that are meant to be moved</param>
        private static Polyline[] GetOffset(this Polyline[] polylines, Plane plane, float y, float z)
        {
            var direction = plane.PointAt(0, y, z) - plane.Origin;
            return polylines.GetMoved(direction);
        }


        /// <summary>
        /// Changes the orientation of the plane and moves the polyline by yz-direction. 
        /// </summary>
        /// <param name="polyline">The polylines that area to be moved</param>
        private static Polyline GetOffset(this Polyline polyline, Plane plane, double y, double z)
        {
            var direction = plane.PointAt(0, y, z) - plane.Origin;
            return polyline.GetMoved(direction);
        }

        /// <summary>
        /// Sets the dimensions of the representative mesh-profile, which's bounding box is centered to the centroid. The negation of the intervals (XY) give the local offsets.
        /// </summary>
        /// <param name="width">XY-plane's x-size</param>
        /// <param name="heigth">XY-plane's y-size</param>
        public static (Interval IntervalX, Interval IntervalY) GetBoundingSizes(double width, double heigth)
        {
          
            var w = -width / 2;
            var W = width / 2;
            var h = -heigth / 2;
            var H = heigth / 2;

            return (new Interval(w, W), new Interval(h, H)); // xLocalOffsetFromCentroid, yLocalOffsetFromCentroid
        }

        /// <summary>
        /// Sets the dimensions of the representative mesh-profile w.r.t. alignment flag. The negation of the intervals (XY) give the local offsets.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public static (Interval IntervalX, Interval IntervalY) GetSizesWithAlignment(this double width, double heigth, Alignment alignment)
        {
            (Interval IntervalX, Interval IntervalY) bb = GetBoundingSizes(width, heigth);

            var halfWidth = width / 2;
            var halfHeigth = heigth / 2;

          
            switch (alignment)
            {
                case Alignment.Middle:
                    return bb;
                case Alignment.Top:
                    return (bb.IntervalX + 0, bb.IntervalY + halfHeigth);
                case Alignment.TopRigth:
                    return (bb.IntervalX + halfWidth, bb.IntervalY + halfHeigth);
                case Alignment.Rigth:
                    return (bb.IntervalX + halfWidth, bb.IntervalY + 0);
                case Alignment.BottomRigth:
                    return (bb.IntervalX + halfWidth, bb.IntervalY - halfHeigth);
                case Alignment.Bottom:
                    return (bb.IntervalX + 0, bb.IntervalY - halfHeigth);
                case Alignment.BottomLeft:
                    return (bb.IntervalX - halfWidth, bb.IntervalY - halfHeigth);
                case Alignment.Left:
                    return (bb.IntervalX - halfWidth, bb.IntervalY - 0);
                case Alignment.TopLeft:
                    return (bb.IntervalX - halfWidth, bb.IntervalY + halfHeigth);
                default:
                    throw new NotImplementedException(alignment.ToString());
            }
        }
    }
}

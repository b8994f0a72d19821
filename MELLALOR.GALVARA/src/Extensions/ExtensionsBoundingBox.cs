using System;

using Rhino;
using Rhino.Geometry;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsBoundingBox
    {
        /// <summary>
        /// 0,0,0 -> 0,x,0 -> x,x,0 -> x,0,0 -> 0,0,y -> 0,x,y -> x,x,y -> x,0,y
        /// </summary>
        public static Vector3d[] CornersAsVectors(this BoundingBox box)
        {
            Point3d min = box.Min;
            Point3d max = box.Max;
            Vector3d[] corners = new Vector3d[8];
            corners[0] = new Vector3d(min.X, min.Y, min.Z);
            corners[1] = new Vector3d(min.X, max.Y, min.Z);
            corners[2] = new Vector3d(max.X, max.Y, min.Z);
            corners[3] = new Vector3d(max.X, min.Y, min.Z);

            corners[4] = new Vector3d(min.X, min.Y, max.Z);
            corners[5] = new Vector3d(min.X, max.Y, max.Z);
            corners[6] = new Vector3d(max.X, max.Y, max.Z);
            corners[7] = new Vector3d(max.X, min.Y, max.Z);
            return corners;
        }

        public static double XLength(this BoundingBox box) => box.Max.X - box.Min.X;
        public static double YLength(this BoundingBox box) => box.Max.Y - box.Min.Y;
        public static double ZLength(this BoundingBox box) => box.Max.Z - box.Min.Z;

        public static Interval XInterval(this BoundingBox box) => new Interval(box.Min.X, box.Max.X);
        public static Interval YInterval(this BoundingBox box) => new Interval(box.Min.Y, box.Max.Y);
        public static Interval ZInterval(this BoundingBox box) => new Interval(box.Min.Z, box.Max.Z);

        public static bool Contains(this BoundingBox boundingBox, Box box)
        {
            Point3d[] corners = box.GetCorners();
            // A box without corners counts as not contained.
            if (corners is null) return false;

            // Passing false makes the test non-strict, so corners on the bounding box's surface
            // count as inside.
            if (!boundingBox.Contains(corners[0], false)) return false;
            if (!boundingBox.Contains(corners[1], false)) return false;
            if (!boundingBox.Contains(corners[2], false)) return false;
            if (!boundingBox.Contains(corners[3], false)) return false;
            if (!boundingBox.Contains(corners[4], false)) return false;
            if (!boundingBox.Contains(corners[5], false)) return false;
            if (!boundingBox.Contains(corners[6], false)) return false;
            if (!boundingBox.Contains(corners[7], false)) return false;
            return true;
        }

        /// <summary>
        /// Checks if two bounding boxes collide.
        /// </summary>
        /// <param name="boxA">First bounding box.</param>
        /// <param name="boxB">Second bounding box.</param>
        /// <param name="tolerance">Boxes apart by up to this distance collide.</param>
        /// <returns>True if two bounding boxes collide, otherwise false.</returns>
        public static bool DoCollideWith(this BoundingBox boxA, BoundingBox boxB, double tolerance)
        {
            // Box A is grown by the tolerance, so boxes that touch, or are apart by less than the
            // tolerance, intersect with some volume and collide.
            boxA.Inflate(tolerance);
            var intersection = BoundingBox.Intersection(boxA, boxB);
            if (intersection.IsValid)
            {
                if (intersection.Volume > 0)
                {
                    // Collision
                    return true;
                }
                else
                {
                    // No collision
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}

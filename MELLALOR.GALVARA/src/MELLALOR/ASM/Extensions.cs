/*
 * Rounds doubles and compares Rhino points by distance against a tolerance.
 */
using System;
using Rhino.Geometry;

namespace MELLALOR.ASM
{
    public static class Extensions
    {
        public static double Rounded(this double value, int digits) => Math.Round(value, digits);
        public static bool IsCloseEnough(this Point3d point, Point3d other, double tolerance = 1e-3)
        {
            // Inclusive test: by default, points exactly 1e-3 apart count as close.
            return point.DistanceTo(other) <= tolerance;
        }
    }
}

using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using System.Linq;

namespace MELLALOR.GALVARA.Extensions
{
    static public class ExtensionsCurve
    {
        /// <summary>
        /// Gets the length of given curve.
        /// </summary>
        /// <param name="curve">Curve to get the length from.</param>
        /// <returns>The length of given curve.</returns>
        static public double GetLength2(this Curve curve)
        {
            // Fast exact paths for lines, polylines and circles come first, before falling back to
            // sampling.
            if (curve.IsLinear()) return (curve.PointAtStart - curve.PointAtEnd).Length;
            else if (curve.IsPolyline())
            {
                curve.TryGetPolyline(out var polyline);
                return polyline.Length;
            }
            else if (curve.IsCircle())
            {
                curve.TryGetCircle(out var circle);
                return circle.Circumference;
            }
            else
            {
                // try with parametric approach
                var length = curve.Domain.Max - curve.Domain.Min;
                int NCount = 100;
                var nCrv = new Polyline();
                // NCount + 1 samples, from Domain.Min to Domain.Max, so the last segment counts.
                for (int i = 0; i <= NCount; i++)
                {
                    nCrv.Add(curve.PointAt(curve.Domain.Min + i * length / NCount));
                }
                return nCrv.Length;
            }
        }
    }
}

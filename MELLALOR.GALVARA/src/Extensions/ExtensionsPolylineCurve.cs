/*
 * Copies the vertices of a PolylineCurve, in index order, into a new Polyline sized to the point
 * count.
 */
using Rhino.Geometry;
using MELLALOR.GALVARA.Extensions;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionsPolylineCurve
    {

        public static Polyline GetPolyline(this PolylineCurve polylineCurve)
        {
            Polyline polyline = new Polyline(polylineCurve.PointCount);

            for (int i = 0; i < polylineCurve.PointCount; i++)
            {
                polyline.Add(polylineCurve.Point(i));
            }

            return polyline;
        }


    }
}

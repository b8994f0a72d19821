/*
 * Extensions returning a Rhino Box's size along its own X, Y and Z axes, from interval lengths.
 */
using Rhino.Geometry;

namespace MELLALOR.GALVARA.Extensions
{
    public static class ExtensionBox
    {
        public static double XLength(this Box box) => box.X.Length;
        public static double YLength(this Box box) => box.Y.Length;
        public static double ZLength(this Box box) => box.Z.Length;
    }
}

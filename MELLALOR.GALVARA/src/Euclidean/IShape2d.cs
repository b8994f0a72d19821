using Rhino.Geometry;

namespace MELLALOR.GALVARA.Euclidean
{
    /// <summary>
    /// A planar shape that can be split into pieces of a maximum size.
    /// </summary>
    public interface IShape2d
    {
        Point2d Mid { get; }
        double Area { get; }
        double Width { get; }
        double Heigth { get; }
        Point2d[] Points();
        IShape2d[] Split(double maxSize);
    }
}

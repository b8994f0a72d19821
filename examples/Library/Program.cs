/*
 * Answers 2 for a wrong argument count and 1 for text that does not parse, printing to standard
 * error in both cases, and 0 after printing the results. All numbers print in the invariant
 * culture, rounded to six decimals.
 */
using System;
using System.Globalization;
using System.Linq;
using MELLALOR.GALVARA;
using MELLALOR.GALVARA.Meshing;
using Rhino.Geometry;

// Reads 3 or 4 corner points and a maximum size, splits the one-face mesh, prints the split
// mesh's figures and the one face's boundary polygon.
if (args.Length != 4 && args.Length != 5)
{
    Console.Error.WriteLine("usage: Library x,y x,y x,y [x,y] maxSize");
    return 2;
}

var culture = CultureInfo.InvariantCulture;
Point2d[] corners;
double maxSize;
try
{
    // Every argument but the last is a corner, taken in the order given.
    corners = args.Take(args.Length - 1).Select(a => Point2dParser.Parse(a, culture)).ToArray();
    maxSize = double.Parse(args[args.Length - 1], culture);
}
catch (FormatException e)
{
    Console.Error.WriteLine(e.Message);
    return 1;
}

// The face indexes the corners in argument order: four corners make a quad face, three make a
// triangle.
var face = corners.Length == 4 ? new Face2d(0, 1, 2, 3) : new Face2d(0, 1, 2);
var original = new Mesh2d(new[] { face }, corners);
// Only the split mesh is measured; the original stays as it was and supplies the boundary below.
var mesh = original.Splitted(maxSize);
var (ixx, iyy, ixy) = mesh.AreaMoments();

Console.WriteLine(FormattableString.Invariant($"faces: {mesh.Faces.Count}"));
Console.WriteLine(FormattableString.Invariant($"area: {mesh.GetArea():0.######}"));
Console.WriteLine(FormattableString.Invariant($"mean: {mesh.GetMean().X:0.######},{mesh.GetMean().Y:0.######}"));
Console.WriteLine(FormattableString.Invariant($"moments: Ixx={ixx:0.######} Iyy={iyy:0.######} Ixy={ixy:0.######}"));
// The boundary comes from the unsplit mesh, so it shows the corners as given.
foreach (var polygon in original.GetPolygons())
    Console.WriteLine("boundary: " + string.Join(" ", polygon.Vertices.Select(p => FormattableString.Invariant($"{p.X:0.######},{p.Y:0.######}"))));
return 0;

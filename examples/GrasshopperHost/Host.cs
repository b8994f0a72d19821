/*
 * Loads the plug-in assembly by name and works with its components only through reflection and the
 * Grasshopper kernel types, standing in for Grasshopper itself. Run either lists the plug-in, or
 * turns command-line text into input values with ReadValue, solves one component and prints its
 * outputs with Show. When a document path is given, the component's state is read from it before
 * the solve and written back after. Tests reuse ReadValue so that inputs parse the same way there
 * as on the command line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using MELLALOR.GALVARA;
using Rhino.Geometry;

namespace GrasshopperHost
{
    /// <summary>
    /// Does Grasshopper's part for the plug-in and no more: loads it, finds its components, gives
    /// them input values from text, solves them and prints what they give.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Parsing and printing both use the invariant culture, so a comma never acts as a decimal
        /// separator, whatever the machine's locale.
        /// </summary>
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        /// <summary>
        /// The assembly is resolved by its name alone; Assembly.Load throws FileNotFoundException
        /// when it cannot be found.
        /// </summary>
        public static Assembly LoadPlugin() => Assembly.Load(new AssemblyName("MELLALOR.GALVARA.GH"));

        /// <summary>
        /// Single throws unless exactly one type in the plug-in derives from GH_AssemblyInfo, and
        /// that type needs a public parameterless constructor.
        /// </summary>
        public static GH_AssemblyInfo Info(Assembly plugin) =>
            (GH_AssemblyInfo)Activator.CreateInstance(plugin.GetTypes().Single(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));

        /// <summary>
        /// A new instance of every public component class in the plug-in, by name.
        /// </summary>
        public static List<GH_Component> Components(Assembly plugin) => plugin.GetTypes()
            .Where(t => t.IsPublic && !t.IsAbstract && typeof(GH_Component).IsAssignableFrom(t))
            .Select(t => (GH_Component)Activator.CreateInstance(t))
            .OrderBy(c => c.Name, StringComparer.Ordinal)
            .ToList();

        /// <summary>
        /// Reads an input value by the input's kind; points through Point3dParser, separated by ';'.
        /// </summary>
        public static object ReadValue(string kind, string text)
        {
            // Each ';'-separated piece becomes one point, so "0,0,0;5,0,0" gives two; each case
            // below checks the count it needs.
            Point3d[] Points() => text.Split(';').Select(p => Point3dParser.Parse(p, Invariant)).ToArray();
            switch (kind)
            {
                // NumberStyles.Float accepts a sign, a decimal point and an exponent such as
                // "1e-3", but not thousands separators.
                case "Number": return double.Parse(text, NumberStyles.Float, Invariant);
                // Text such as "2.5" throws FormatException and values outside the int range throw
                // OverflowException; Run catches both.
                case "Integer": return int.Parse(text, NumberStyles.Integer, Invariant);
                // The single point's coordinates become the vector's components.
                case "Vector": return new Vector3d(Point3dParser.Parse(text, Invariant));
                case "Line":
                    var ends = Points();
                    if (ends.Length != 2) throw new FormatException("A line takes two points: " + text);
                    return new Line(ends[0], ends[1]);
                case "Plane":
                    var p = Points();
                    // A single point gives a plane at that origin, parallel to world XY.
                    if (p.Length == 1) return new Plane(p[0], Vector3d.XAxis, Vector3d.YAxis);
                    if (p.Length != 3) throw new FormatException("A plane takes an origin, or an origin and two axes: " + text);
                    // The second and third points are read as axis directions, not as positions.
                    return new Plane(p[0], new Vector3d(p[1]), new Vector3d(p[2]));
                // Any number of points becomes an open or closed polyline, closed only when the
                // last point repeats the first.
                case "Curve": return new PolylineCurve(Points());
                // Kinds with no text form, such as Text, also throw FormatException, so Run
                // reports them like a bad value.
                default: throw new FormatException("No text form for an input of kind " + kind);
            }
        }

        public static string Show(object value)
        {
            switch (value)
            {
                // Composite cases below call Show on their parts, so every coordinate goes through
                // Number.
                case double d: return Number(d);
                case Point3d p: return $"{Number(p.X)},{Number(p.Y)},{Number(p.Z)}";
                case Vector3d v: return Show(new Point3d(v));
                case Line line: return $"{Show(line.From)} -> {Show(line.To)}";
                case Plane plane: return $"origin {Show(plane.Origin)} x {Show(plane.XAxis)} y {Show(plane.YAxis)}";
                case Box box: return "corners " + string.Join(" ", box.GetCorners().Select(c => Show(c)));
                case BoundingBox bounds: return $"{Show(bounds.Min)} to {Show(bounds.Max)}";
                // GetBoundingBox(false) asks for the quick box, which can be looser than the exact
                // one.
                case Mesh mesh: return $"{mesh.Vertices.Count} vertices, {mesh.Faces.Count} faces, box {Show(mesh.GetBoundingBox(false))}";
                case Brep brep: return $"{(brep.IsSolid ? "solid" : "open")}, box {Show(brep.GetBoundingBox(false))}";
                // Other values go through Convert.ToString; for example an int 3 prints as "3" and
                // null as an empty string.
                default: return Convert.ToString(value, Invariant);
            }
        }

        /// <summary>
        /// Adding 0.0 turns a rounded negative zero into plain zero, so -1e-9 rounds to -0 and
        /// prints as "0", not "-0".
        /// </summary>
        private static string Number(double value) => (Math.Round(value, 6) + 0.0).ToString(Invariant);

        /// <summary>
        /// A nickname match wins over a name match. Both comparisons are exact and case-sensitive,
        /// and the result is null when neither matches.
        /// </summary>
        private static GH_Param Find(List<GH_Param> inputs, string name) =>
            inputs.FirstOrDefault(p => p.NickName == name) ?? inputs.FirstOrDefault(p => p.Name == name);

        /// <summary>
        /// No arguments: lists the plug-in. Else makes the named component, gives it the Input=value
        /// pairs, solves it (reading and writing its state in the --document file) and prints its
        /// outputs and messages. Answers 1 for an unknown name or a value that does not parse.
        /// </summary>
        public static int Run(string[] args, TextWriter output)
        {
            var plugin = LoadPlugin();
            var components = Components(plugin);
            if (args.Length == 0)
            {
                var info = Info(plugin);
                output.WriteLine($"{info.Name}: {info.Description}");
                output.WriteLine($"id {info.Id}, by {info.AuthorName}");
                foreach (var c in components)
                {
                    output.WriteLine($"{c.Name} ({c.NickName}) in {c.Category}/{c.SubCategory}, {c.Exposure}: {c.Description}");
                    foreach (var p in c.Inputs)
                        output.WriteLine($"  in  {p.NickName}: {p.Name}, {p.Kind} {p.Access}{(p.Optional ? ", optional" : "")}{(p.Default != null ? ", default " + Show(p.Default) : "")}");
                    foreach (var p in c.Outputs)
                        output.WriteLine($"  out {p.NickName}: {p.Name}, {p.Kind} {p.Access}{(p.Hidden ? ", hidden" : "")}");
                }
                return 0;
            }

            // Components are sorted by name, so if several share a name or nickname, the first in
            // that order is used.
            var component = components.FirstOrDefault(c => c.Name == args[0] || c.NickName == args[0]);
            if (component == null)
            {
                output.WriteLine("No component named " + args[0]);
                return 1;
            }
            string document = null;
            for (int i = 1; i < args.Length; i++)
            {
                // A trailing "--document" with no path after it is not taken as the option; it
                // then fails below as an input with no '='.
                if (args[i] == "--document" && i + 1 < args.Length)
                {
                    document = args[++i];
                    continue;
                }
                int split = args[i].IndexOf('=');
                // split > 0 demands a non-empty name before the first '=', so "W" and "=5" both
                // count as unknown inputs. Everything after that '=' is the value, including any
                // further '='.
                var input = split > 0 ? Find(component.Inputs, args[i].Substring(0, split)) : null;
                if (input == null)
                {
                    output.WriteLine($"{component.Name} has no input {args[i]}");
                    return 1;
                }
                try
                {
                    // A later pair for the same input overwrites an earlier one.
                    input.Value = ReadValue(input.Kind, args[i].Substring(split + 1));
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                    output.WriteLine($"{input.Name}: {e.Message}");
                    return 1;
                }
            }

            // The stored state must be read before Solve so the solve can use it. A missing file
            // is not an error, so the first run starts fresh and creates the file below.
            if (document != null && File.Exists(document)) component.Read(GH_Archive.Load(document));
            component.Solve();
            if (document != null)
            {
                // A fresh archive holds only what Write sets, and Save replaces the whole file.
                var archive = new GH_Archive();
                component.Write(archive);
                archive.Save(document);
            }

            foreach (var p in component.Outputs)
                output.WriteLine($"{p.Name}: {string.Join("; ", p.Data.Select(Show))}");
            foreach (var (level, text) in component.RuntimeMessages)
                output.WriteLine($"{level}: {text}");
            // The answer is 0 even when the component has posted Error messages; those only appear
            // in the printed text.
            return 0;
        }
    }
}

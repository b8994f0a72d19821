/*
 * Tests the Grasshopper plugin through a host: the plugin info, each component's signature, the
 * resource keys, solving the alignment and UCN components, and an archive round trip of UCN names.
 * The last test runs components by name from the command line, with a document file and an exit
 * code.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources.Extensions;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using GrasshopperHost;
using MELLALOR.GALVARA.GH.Components;
using MELLALOR.GALVARA.Utility;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class PluginTests
    {
        /// <summary>
        /// Loads the plugin and picks the one component with this name; Single throws if there is
        /// none or more than one.
        /// </summary>
        internal static GH_Component Make(string name) => Host.Components(Host.LoadPlugin()).Single(c => c.Name == name);

        /// <summary>
        /// Turns each component into one line: name, nickname, category, exposure, inputs with
        /// kind, "?" when optional and "=default", and outputs with "[]" for list access and
        /// "hidden". Comparing these lines pins the component's whole outward shape.
        /// </summary>
        private static string Signature(GH_Component c) =>
            $"{c.Name} {c.NickName} {c.Category}/{c.SubCategory} {c.Exposure}: " +
            string.Join(" ", c.Inputs.Select(p => $"{p.NickName}:{p.Kind}{(p.Optional ? "?" : "")}{(p.Default != null ? "=" + p.Default : "")}")) + " -> " +
            string.Join(" ", c.Outputs.Select(p => $"{p.NickName}:{p.Kind}{(p.Access == GH_ParamAccess.list ? "[]" : "")}{(p.Hidden ? " hidden" : "")}"));

        [Fact]
        public void The_host_loads_the_plugin_info_every_component_and_the_icons()
        {
            var plugin = Host.LoadPlugin();
            var info = Host.Info(plugin);
            Assert.Equal("MELLALOR-GALVARA", info.Name);
            Assert.StartsWith("Help library for algorithm-assisted modeling", info.Description);
            Assert.Equal(new Guid("20D9ED71-8A30-41CA-9588-9C3169F9548B"), info.Id);
            Assert.Equal("Jordan Smith", info.AuthorName);

            // Alignments gives one Integer output for each enum name, in enum order.
            var alignments = string.Join(" ", Enum.GetNames<Alignment>().Select(n => n + ":Integer"));
            Assert.Equal(new[]
            {
                "Alignments As MELLALOR/Bim primary:  -> " + alignments,
                "Beam B MELLALOR/Bim primary: L:Line W:Number H:Number R:Number? A:Integer? Dx:Number? Dy:Number? S:Number? E:Number? -> B:Box L:Line P:Plane hidden",
                "BeamWithAlignVector BWAV MELLALOR/Bim primary: L:Line W:Number H:Number AV:Vector A:Integer? Dx:Number? Dy:Number? S:Number? E:Number? -> B:Box L:Line P:Plane hidden",
                "BeamWithPlane BWP MELLALOR/Bim primary: P:Plane L:Number W:Number H:Number? A:Integer? Dx:Number? Dy:Number? S:Number? E:Number? -> B:Box L:Line P:Plane hidden",
                "CylinderBeam CB MELLALOR/Bim primary: L:Line D:Number R:Number? A:Integer? Dx:Number? Dy:Number? S:Number? E:Number? -> B:Brep L:Line P:Plane hidden",
                "Slab Slab MELLALOR/Bim primary: PL:Curve T:Number?=0.1 SlabAlignment:Integer?=0 Dz:Number? -> B:Mesh P:Plane hidden",
                "SlabAlignments SAs MELLALOR/Bim primary:  -> TopTop:Integer TopMiddle:Integer TopBottom:Integer",
                "UCN UCN MELLALOR/Bim hidden:  -> :Text[]",
            }, Host.Components(plugin).Select(Signature));

            using var resources = new DeserializingResourceReader(plugin.GetManifestResourceStream("MELLALOR.GALVARA.GH.Resources.resources"));
            // Keys only: an icon's value needs System.Drawing, which does not draw here.
            var names = new System.Collections.Generic.List<string>();
            // The keys are sorted with ordinal comparison so the result depends neither on the
            // order in the resource file nor on the culture.
            for (var entry = resources.GetEnumerator(); entry.MoveNext();) names.Add((string)entry.Key);
            names.Sort(StringComparer.Ordinal);
            Assert.Equal(new[] { "Alignment", "Beam", "BeamWithAlignVector", "BeamWithPlane", "CylinderBeam", "MellalorAsm", "MellalorIcon", "Slab", "SlabAligment", "Surface" }, names);
        }

        [Fact]
        public void Alignments_and_SlabAlignments_give_each_value_in_declaration_order()
        {
            var alignments = Make("Alignments");
            alignments.Solve();
            Assert.Equal(Enum.GetNames<Alignment>(), alignments.Outputs.Select(o => o.NickName));
            // There are nine outputs, each holding one value equal to its position.
            Assert.Equal(Enumerable.Range(0, 9).Cast<object>(), alignments.Outputs.Select(o => Assert.Single(o.Data)));

            var slabAlignments = Make("SlabAlignments");
            slabAlignments.Solve();
            Assert.Equal(new[] { "TopTop", "TopMiddle", "TopBottom" }, slabAlignments.Outputs.Select(o => o.NickName));
            Assert.Equal(new object[] { 0, 1, 2 }, slabAlignments.Outputs.Select(o => Assert.Single(o.Data)));
        }

        [Fact]
        public void UCN_lists_the_user_and_keeps_and_merges_names_in_the_document()
        {
            var ucn = (UserComputerNameComponent)Make("UCN");
            ucn.Solve();
            Assert.Equal(new object[] { Environment.UserName }, ucn.Outputs[0].Data);

            // The names are written to an archive and read into a component that already holds
            // "visitor"; both names come out, so Read merges rather than replaces.
            var archive = new GH_Archive();
            ucn.Write(archive);
            var loaded = new UserComputerNameComponent();
            loaded.computerNames.Add("visitor");
            loaded.Read(archive);
            loaded.Solve();
            // OrderBy puts the user name last, because false sorts before true.
            Assert.Equal(new[] { "visitor", Environment.UserName }, loaded.Outputs[0].Data.Cast<string>().OrderBy(n => n == Environment.UserName));
        }

        [Fact]
        public void The_host_solves_by_name_keeps_the_document_and_refuses_unknown_names_and_bad_values()
        {
            var document = Path.GetTempFileName();
            // The temporary file is deleted so that the first Run starts with no document.
            File.Delete(document);
            try
            {
                var output = new StringWriter();
                Assert.Equal(0, Host.Run(new[] { "UCN", "--document", document }, output));
                // Appending ",visitor" adds a second name to the stored line before the second run
                // reads it back.
                File.WriteAllText(document, File.ReadAllText(document).TrimEnd() + ",visitor\n");
                output = new StringWriter();
                Assert.Equal(0, Host.Run(new[] { "UCN", "--document", document }, output));
                Assert.Equal($"UNC: {Environment.UserName}; visitor", output.ToString().Trim());
                // The document keeps one line of the form ComputerNames=a,b.
                Assert.Equal($"ComputerNames={Environment.UserName},visitor", File.ReadAllText(document).Trim());
            }
            finally
            {
                File.Delete(document);
            }

            // Each failure returns exit code 1: an unknown component, an unknown input, a point
            // with too few numbers and a value that is not a number.
            Assert.Equal(1, Host.Run(new[] { "NoSuchComponent" }, TextWriter.Null));
            Assert.Equal(1, Host.Run(new[] { "Beam", "Q=1" }, TextWriter.Null));
            var message = new StringWriter();
            Assert.Equal(1, Host.Run(new[] { "Beam", "L=0,0,0;5,0" }, message));
            // The message names the piece that failed to parse.
            Assert.Contains("5,0", message.ToString());
            Assert.Equal(1, Host.Run(new[] { "Slab", "T=thick" }, TextWriter.Null));
        }
    }
}

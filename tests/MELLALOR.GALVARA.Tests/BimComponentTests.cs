using System.Linq;
using Grasshopper.Kernel;
using GrasshopperHost;
using Rhino.Geometry;
using Xunit;

namespace MELLALOR.GALVARA.Tests
{
    public class BimComponentTests
    {
        /// <summary>
        /// Makes the component, gives it the inputs from text as the host does, and solves it.
        /// </summary>
        private static GH_Component Solve(string name, params string[] inputs)
        {
            var component = PluginTests.Make(name);
            foreach (var input in inputs)
            {
                var (nickname, text) = (input.Split('=')[0], input.Split('=')[1]);
                var param = component.Inputs.Single(p => p.NickName == nickname);
                param.Value = Host.ReadValue(param.Kind, text);
            }
            component.Solve();
            return component;
        }

        private static T Output<T>(GH_Component component, int index) => (T)Assert.Single(component.Outputs[index].Data);

        private static void AssertBounds(BoundingBox bounds, double x0, double y0, double z0, double x1, double y1, double z1)
        {
            Assert.True(bounds.IsValid);
            Assert.True(bounds.Min.DistanceTo(new Point3d(x0, y0, z0)) < 1e-9, $"min {bounds.Min}");
            Assert.True(bounds.Max.DistanceTo(new Point3d(x1, y1, z1)) < 1e-9, $"max {bounds.Max}");
        }

        [Fact]
        public void Beam_gives_a_valid_box_along_its_line_with_its_mid_line_and_section_plane()
        {
            var beam = Solve("Beam", "L=0,0,0;5,0,0", "W=0.2", "H=0.4");

            var box = Output<Box>(beam, 0);
            Assert.True(box.IsValid);
            AssertBounds(box.BoundingBox, 0, -0.1, -0.2, 5, 0.1, 0.2);
            Assert.Equal(new Line(new Point3d(0, 0, 0), new Point3d(5, 0, 0)), Output<Line>(beam, 1));
            var plane = Output<Plane>(beam, 2);
            Assert.Equal(Point3d.Origin, plane.Origin);
            Assert.Equal((Vector3d.YAxis, Vector3d.ZAxis), (plane.XAxis, plane.YAxis));
        }
    }
}

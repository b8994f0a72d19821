/*
 * Turns a closed polyline into a slab mesh of a given thickness. Invalid, open or non-polyline
 * curves are rejected. The outline is moved along the normal of a plane fitted to its points to
 * get two loops. A cap on each loop and a ring of side quads between them are appended into one
 * mesh, which is output with the fitted plane.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;
using MELLALOR.GALVARA.Extensions;
using MELLALOR.GALVARA.Utility;

namespace MELLALOR.GALVARA.GH.Components
{
    public class GH_Slab : GH_Component
    {
        public GH_Slab() : base("Slab", "Slab", "Constructor for Slab.", "MELLALOR", "Bim") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("PlanarPolyline", "PL", "Polyline geometry for the slab.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Thickness", "T", "Thickness for the slab", GH_ParamAccess.item, 0.1);
            pManager.AddIntegerParameter("SlabAlignment", "SlabAlignment", "Slab aligment", GH_ParamAccess.item, 0);
            pManager.AddNumberParameter("Dz", "Dz", "Offset for slab alignment.", GH_ParamAccess.item);

            // Thickness and alignment default to 0.1 and 0, but Dz has no default and stays 0 when
            // missing.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Slab", "B", "Returns constructed slab shape as a mesh.", GH_ParamAccess.item);
            int planeindex = pManager.AddPlaneParameter("Plane", "P", "Returns constructed slab plane.", GH_ParamAccess.item);
            (pManager[planeindex] as IGH_PreviewObject).Hidden = true;
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Curve curve = null;
            double thickness = 0;
            int alignment = 0;
            double dz= 0;

            if (!DA.GetData(0, ref curve)) return;
            DA.GetData(1, ref thickness);
            DA.GetData(2, ref alignment);
            DA.GetData(3, ref dz);

            if (!curve.IsValid)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve is not valid.");
                return;
            }
            if (!curve.IsClosed)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve is not closed.");
                return;
            }
            if (!curve.IsPolyline())
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Curve is not polyline.");
                return;
            }
            // A curve can pass IsPolyline without being a PolylineCurve instance, so the cast gets
            // its own check.
            PolylineCurve polylineCurve = curve as PolylineCurve;
            if (polylineCurve == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to converd curve to polyline.");
                return;
            }
            SlabAlignment slabAlignment = (SlabAlignment)alignment;
            // With thickness 0.2, TopTop gives -0.2, TopMiddle gives -0.1 and TopBottom gives 0;
            // any other value leaves 0.
            double offset = 0;
            if (slabAlignment == SlabAlignment.TopTop) offset = - thickness;
            if (slabAlignment == SlabAlignment.TopMiddle) offset = - thickness / 2;
            if (slabAlignment == SlabAlignment.TopBottom) offset = 0;

            Polyline poly = polylineCurve.ToPolyline();
            Plane.FitPlaneToPoints(poly, out Plane plane);
            // The first loop sits at dz + offset and the second one thickness further along the
            // normal; TopMiddle with thickness 0.2 and dz 0 puts them at -0.1 and +0.1, straddling
            // the outline.
            Polyline top = poly.GetMoved(plane.ZAxis.Normalized() * (dz+offset));
            Polyline bottom = poly.GetMoved(plane.ZAxis.Normalized() * (thickness + dz + offset));

            Mesh meshTop = Mesh.CreateFromClosedPolyline(top);
            if (meshTop == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to create mesh from polyline.");
                return;
            }
            // Moving the first cap by thickness lands it on the second loop.
            Mesh meshBottom = meshTop.GetMoved(plane.ZAxis.Normalized() * thickness);

            Mesh edge = new Mesh();

            for (int i = 0; i < poly.Count; i++) edge.Vertices.Add(top[i]);
            for (int i = 0; i < poly.Count; i++) edge.Vertices.Add(bottom[i]);

            // Each quad joins top[i], top[i+1] and the matching bottom vertices. A closed polyline
            // repeats its first point, so Count - 1 faces close the ring: a square of 5 points
            // gives 10 vertices and 4 faces, the first being (0, 1, 6, 5).
            for (int i = 0; i < top.Count-1; i++)
            {
                int a = i;
                int b = i + 1;
                int c = top.Count + i + 1;
                int d = top.Count + i;
                MeshFace face = new MeshFace(a, b, c, d);
                edge.Faces.AddFace(face);
            }

            Mesh mesh = new Mesh();
            mesh.Append(meshTop);
            mesh.Append(edge);
            mesh.Append(meshBottom);


            DA.SetData(0, mesh);
            // The plane is fitted to the input outline, not to either offset loop.
            DA.SetData(1, plane);
        }

        protected override Bitmap Icon => Resources.Slab.ToBitmap();

        public override Guid ComponentGuid => new Guid("a9d9e38c-fa23-4502-99e9-bfed8b84efe6");
    }
}

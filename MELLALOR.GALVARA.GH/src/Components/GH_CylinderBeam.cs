/*
 * Builds a capped round solid beam from a line and a diameter. SolveInstance gets a beam plane
 * from the line and rotation, then shifts its origin by the midpoints of the alignment-derived
 * section intervals and by the start offset. It extrudes a circle in that plane along the beam for
 * the full offset length, and outputs the solid, a mid-line and the section plane in that order.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using MELLALOR.GALVARA.Extensions;
using MELLALOR.GALVARA.Utility;

namespace MELLALOR.GALVARA.GH.Components
{
    public class GH_CylinderBeam : GH_Component
    {
        public GH_CylinderBeam() : base("CylinderBeam", "CB", "Constructor for cylinder beam.", "MELLALOR", "Bim") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Line", "L", "Line geometry for the beam.", GH_ParamAccess.item);
            pManager.AddNumberParameter("Diameter", "D", "Pipe cross-section profile diameter", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation[rad]", "R", "Beam rotation in radians", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Alignment", "A", "Beam cross section alignment", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dx-profile offset", "Dx", "Cross section alingment offset x-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dy-profile offset", "Dy", "Cross section alingment offset y-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Start offset", "S", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("End offset", "E", "", GH_ParamAccess.item);

            // Only the line and diameter are required, and unset optional inputs keep the zeros
            // assigned in SolveInstance, so alignment falls back to enum value 0.
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Beam", "B", "Returns constructed beam.", GH_ParamAccess.item);
            pManager.AddLineParameter("Line", "L", "Returns constructed beam mid-line.", GH_ParamAccess.item);
            int planeindex = pManager.AddPlaneParameter("Plane", "P", "Returns constructed beam cross-section plane.", GH_ParamAccess.item);
            (pManager[planeindex] as IGH_PreviewObject).Hidden = true;
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Line L = new Line();
            double D = 0;
            double R = 0;
            int A = 0;
            double DX = 0;
            double DY = 0;
            double offsetStart = 0;
            double offsetEnd = 0;

            // Without a line or a diameter, the component stops and sets no outputs.
            if (!DA.GetData(0, ref L)) return;
            if (!DA.GetData(1, ref D)) return;
            DA.GetData(2, ref R);
            DA.GetData(3, ref A);
            DA.GetData(4, ref DX);
            DA.GetData(5, ref DY);
            DA.GetData(6, ref offsetStart);
            DA.GetData(7, ref offsetEnd);

            Plane plane = Extensions.GetBeamPlane(L, R);
            (Interval X, Interval Y) = D.GetSizesWithAlignment(D, (Alignment)A);

            // The extent along the axis runs from minus the start offset to the line length plus
            // the end offset; a line of length 3 with offsets 0.2 and 0.1 gives [-0.2, 3.1],
            // length 3.3.
            Interval intervalx = new Interval(-offsetStart, L.Length + offsetEnd);
            // DX is taken off here because the origin shift below negates the Y bounds, so the
            // section moves by +DX along the plane's Y axis, as in the beam components.
            Interval intervaly = new Interval(X.T0 - DX, X.T1 - DX);
            Interval intervalz = new Interval(Y.T0 + DY, Y.T1 + DY);

            // The four moves shift the origin by minus the midpoint of intervaly along Y and plus
            // the midpoint of intervalz along Z; Y = [-0.1, 0.1] with DY = 0.02 gives intervalz
            // [-0.08, 0.12], a 0.02 move along Z.
            plane.Origin += plane.YAxis.Normalized() * -intervaly.T0 / 2;
            plane.Origin += plane.YAxis.Normalized() * -intervaly.T1 / 2;
            plane.Origin += plane.ZAxis.Normalized() * intervalz.T0 / 2;
            plane.Origin += plane.ZAxis.Normalized() * intervalz.T1 / 2;
            // Moving by intervalx.T0 pulls the start back by the start offset.
            plane.Origin += plane.XAxis.Normalized() * intervalx.T0;

            // Taking the beam's Y and Z as section axes makes the circle's normal the beam X axis,
            // so the cylinder grows along the beam.
            Plane cplane = new Plane(plane.Origin, plane.YAxis, plane.ZAxis);

            Circle circle = new Circle(cplane, D / 2);
            Cylinder cylinder = new Cylinder(circle, intervalx.Length);


            Vector3d direction = L.Direction.Normalized();

            double length = intervalx.Length;

            Point3d start = cylinder.Center;
            // The mid-line follows the input line's direction for the extended length.
            Point3d end = cylinder.Center + length * direction;

            Line line = new Line(start, end);

            // Both ends are capped.
            DA.SetData(0, cylinder.ToBrep(true, true));
            DA.SetData(1, line);
            DA.SetData(2, cplane);
        }


        protected override Bitmap Icon => Resources.CylinderBeam.ToBitmap();

        public override Guid ComponentGuid => new Guid("a8d9e28c-fa23-4502-99e9-bfed8b84efe4");
    }
}

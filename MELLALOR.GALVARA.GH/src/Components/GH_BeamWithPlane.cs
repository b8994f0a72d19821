/*
 * Builds a rectangular column or beam solid standing on a given plane, with its length along the
 * plane's normal. SolveInstance turns width, height and the alignment code into intervals through
 * GetSizesWithAlignment. It lays width along the plane X axis, height along Y and length along Z,
 * then outputs the box, a center line along Z and the input plane.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using MELLALOR.GALVARA.Extensions;
using MELLALOR.GALVARA.Utility;

namespace MELLALOR.GALVARA.GH.Components
{

    public class GH_BeamWithPlane : GH_Component
    {
        public GH_BeamWithPlane()
            : base("BeamWithPlane", "BWP",
              "Constructor for Beam with plane.",
              "MELLALOR", "Bim")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPlaneParameter("Plane", "P", "Column rotation plane", GH_ParamAccess.item);
            pManager.AddNumberParameter("Length", "L", "Column Length.", GH_ParamAccess.item);
            pManager.AddNumberParameter("ProfileWidth", "W", "Column cross-section profile width", GH_ParamAccess.item);
            pManager.AddNumberParameter("ProfileHeigth", "H", "Column cross-section profile Heigth", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Alignment", "A", "Beam cross section alignment", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dx-profile offset", "Dx", "Cross section alingment offset x-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dy-profile offset", "Dy", "Cross section alingment offset y-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Start offset", "S", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("End offset", "E", "", GH_ParamAccess.item);

            // Indices 3 to 8 are marked optional. Empty optional inputs keep their zero defaults.
            pManager[3].Optional = true;
            pManager[4].Optional = true;
            pManager[5].Optional = true;
            pManager[6].Optional = true;
            pManager[7].Optional = true;
            pManager[8].Optional = true;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBoxParameter("Beam", "B", "Returns constructed beam.", GH_ParamAccess.item);
            pManager.AddLineParameter("Line", "L", "Returns constructed beam mid-line.", GH_ParamAccess.item);

            int indexPlane = pManager.AddPlaneParameter("Plane", "P", "Returns constructed beam cross-section plane.", GH_ParamAccess.item);
            (pManager[indexPlane] as IGH_PreviewObject).Hidden = true;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane plane = Plane.Unset;
            double length = 0;
            double width = 0;
            double heigth = 0;

            int alignmentInt = 0;

            double Dx = 0;
            double Dy = 0;

            double offsetStart = 0;
            double offsetEnd = 0;

            // Plane, length and width must be present, or the solve returns with no outputs.
            if (!DA.GetData(0, ref plane)) return;
            if (!DA.GetData(1, ref length)) return;
            if (!DA.GetData(2, ref width)) return;
            if (!DA.GetData(3, ref heigth)) return;
            DA.GetData(4, ref alignmentInt);
            DA.GetData(5, ref Dx);
            DA.GetData(6, ref Dy);
            DA.GetData(7, ref offsetStart);
            DA.GetData(8, ref offsetEnd);


            // The integer is cast without a range check.
            Alignment alignment = (Alignment)alignmentInt;
            (Interval widthInterval, Interval heigthInterval) = GeometricExtensions.GetSizesWithAlignment(width, heigth, alignment);

            // The start offset extends the length below the plane origin and the end offset beyond
            // the length. Length 3, S = 0 and E = 0.5 give [0, 3.5].
            Interval xDomain = new Interval(-offsetStart, (length + offsetEnd));
            // Width is negated with its ends swapped, so it lies on the negative side of the first
            // box axis. Dx shifts it.
            Interval yDomain = new Interval(-widthInterval.T1 + Dx, -widthInterval.T0 + Dx);
            Interval zDomain = new Interval(heigthInterval.T0 + Dy, heigthInterval.T1 + Dy);

            // This argument order puts yDomain on plane X, zDomain on plane Y and xDomain on plane
            // Z, so the length runs along the plane normal, unlike in the line-based components.
            Box beam = new Box(plane, yDomain, zDomain, xDomain);

            var lineDirection = plane.ZAxis.Normalized();
            // This is half the full length with offsets. In the example it is 1.75, so the center
            // line runs from Z = 0 to 3.5 around the box center.
            var factor = (xDomain.Length / 2);
            var beamCenter = beam.Center;
            Point3d point1 = beamCenter + factor * -lineDirection;
            Point3d point2 = beamCenter + factor * lineDirection;

            Line centerLine = new Line(point1, point2);

            DA.SetData(0, beam);
            DA.SetData(1, centerLine);
            // The input plane is returned unchanged.
            DA.SetData(2, plane);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.BeamWithPlane.ToBitmap();
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0e230f2f-666f-4f19-bf24-00a4c7d3e9db"); }
        }
    }
}

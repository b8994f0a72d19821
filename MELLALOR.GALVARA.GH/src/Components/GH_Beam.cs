/*
 * Builds a rectangular beam solid from a line and cross-section sizes. SolveInstance reads the
 * line and sizes, gets an oriented plane from GetBeamPlane, and turns width, height and the
 * alignment code into local intervals through GetSizesWithAlignment. It then makes a Box along the
 * line and outputs the box, a line through the box center spanning its whole length, and a plane
 * at that line's start.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using MELLALOR.GALVARA.Extensions;
using MELLALOR.GALVARA.Utility;
using static MELLALOR.GALVARA.Extensions.ExtensionsVector3d;


namespace MELLALOR.GALVARA.GH.Components
{
    public class GH_Beam : GH_Component
    {
        public GH_Beam()
            : base("Beam", "B",
              "Constructor for beam.",
              "MELLALOR", "Bim")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Line", "L", "Line geometry for the beam.", GH_ParamAccess.item);
            pManager.AddNumberParameter("ProfileWidth", "W", "Beam cross-section profile width", GH_ParamAccess.item);
            pManager.AddNumberParameter("ProfileHeigth", "H", "Beam cross-section profile Heigth", GH_ParamAccess.item);
            pManager.AddNumberParameter("Rotation[rad]", "R", "Beam rotation in radians", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Alignment", "A", "Beam cross section alignment", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dx-profile offset", "Dx", "Cross section alingment offset x-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dy-profile offset", "Dy", "Cross section alingment offset y-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Start offset", "S", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("End offset", "E", "", GH_ParamAccess.item);

            // Inputs 3 to 8 (rotation, alignment, Dx, Dy and both end offsets) are optional. When
            // one is left empty, SolveInstance keeps its zero default, so the alignment becomes
            // (Alignment)0.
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

            // The plane output is hidden from the viewport preview, so only the box and the line
            // draw by default.
            int indexPlane = pManager.AddPlaneParameter("Plane", "P", "Returns constructed beam cross-section plane.", GH_ParamAccess.item);
            (pManager[indexPlane] as IGH_PreviewObject).Hidden = true;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Line line = Line.Unset;
            double width = 0;
            double heigth = 0;
            double rotation = 0;
            int alignmentInt = 0;

            double Dx = 0;
            double Dy = 0;

            double offsetStart = 0;
            double offsetEnd = 0;

            // Line, width and height are required. If any is missing, the method returns before
            // setting outputs, so all three outputs stay empty.
            if (!DA.GetData(0, ref line)) return;
            if (!DA.GetData(1, ref width)) return;
            if (!DA.GetData(2, ref heigth)) return;
            DA.GetData(3, ref rotation);
            DA.GetData(4, ref alignmentInt);

            DA.GetData(5, ref Dx);
            DA.GetData(6, ref Dy);

            DA.GetData(7, ref offsetStart);
            DA.GetData(8, ref offsetEnd);


            // The integer is cast without a range check, so any number reaches
            // GetSizesWithAlignment as is.
            Alignment alignment = (Alignment)alignmentInt;
            // Plane X follows the line direction, and rotation turns the section about that axis
            // in radians.
            Plane plane = line.GetBeamPlane(rotation);

            (Interval widthInterval, Interval heigthInterval) profileIntervals = GeometricExtensions.GetSizesWithAlignment(width, heigth, alignment);
            // The start offset extends the box back past line.From and the end offset past
            // line.To. For a line of length 10, S = 1 and E = 2 give [-1, 12], a box 13 long.
            Interval xDomain = new Interval(-offsetStart, (line.Length + offsetEnd));
            // The width interval is negated on the plane Y axis, which mirrors the width side; its
            // ends swap so that it still increases, as a valid Box needs. Dx then shifts the
            // section along Y.
            Interval yDomain = new Interval(-profileIntervals.widthInterval.T1 + Dx, -profileIntervals.widthInterval.T0 + Dx);
            // Dy shifts the section along the plane Z axis.
            Interval zDomain = new Interval(profileIntervals.heigthInterval.T0 + Dy, profileIntervals.heigthInterval.T1 + Dy);


            Box beam = new Box(plane, xDomain, yDomain, zDomain);

            var lineDirection = line.Direction.Normalized();
            // beam.X.Length is the length of xDomain, so the center line spans the box including
            // offsets. In the example above the factor is 6.5, and the center sits 5.5 along the
            // line.
            var factor = (beam.X.Length / 2);
            var beamCenter = beam.Center;
            Point3d point1 = beamCenter + factor * -lineDirection;
            Point3d point2 = beamCenter + factor * lineDirection;

            Line centerLine = new Line(point1, point2);
            // This plane has the section's Y and Z axes, so its normal runs along the beam. Its
            // origin is the start of the center line.
            Plane planeByMidPoint = new Plane(point1, plane.YAxis, plane.ZAxis);

            DA.SetData(0, beam);
            DA.SetData(1, centerLine);
            DA.SetData(2, planeByMidPoint);

        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Beam.ToBitmap();
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0d230f2f-666f-4f19-bf24-00a4c7d3e9db"); }
        }
    }
}

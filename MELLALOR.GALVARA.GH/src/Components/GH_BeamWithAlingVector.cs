/*
 * Builds a rectangular beam solid from a line, cross-section sizes and a vector that sets the
 * section's orientation, in place of a rotation angle. SolveInstance forms a plane at the line
 * start from the line direction and the result of ExtensionsVector3d.Cross on that direction and
 * the align vector. It then builds the box, the center line and the section plane with the same
 * interval steps as the plain beam component.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using MELLALOR.GALVARA.Extensions;
using MELLALOR.GALVARA.Utility;

namespace MELLALOR.GALVARA.GH.Components
{

    public class GH_BeamWithAlingVector : GH_Component
    {
        public GH_BeamWithAlingVector()
            : base("BeamWithAlignVector", "BWAV",
              "Constructor for beam with align vector.",
              "MELLALOR", "Bim")
        {
        }
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddLineParameter("Line", "L", "Line geometry for the beam.", GH_ParamAccess.item);
            pManager.AddNumberParameter("ProfileWidth", "W", "Beam cross-section profile width", GH_ParamAccess.item);
            pManager.AddNumberParameter("ProfileHeigth", "H", "Beam cross-section profile Heigth", GH_ParamAccess.item);
            pManager.AddVectorParameter("AlignVector", "AV", "Beam alingment Vector", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Alignment", "A", "Beam cross section alignment", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dx-profile offset", "Dx", "Cross section alingment offset x-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Dy-profile offset", "Dy", "Cross section alingment offset y-axis", GH_ParamAccess.item);
            pManager.AddNumberParameter("Start offset", "S", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("End offset", "E", "", GH_ParamAccess.item);

            // Only inputs 4 to 8 are optional, so the align vector is required along with line,
            // width and height. Empty optional inputs keep zero.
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

            // Hidden from preview, so only the box and the line draw by default.
            int indexPlane = pManager.AddPlaneParameter("Plane", "P", "Returns constructed beam cross-section plane.", GH_ParamAccess.item);
            (pManager[indexPlane] as IGH_PreviewObject).Hidden = true;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Line line = Line.Unset;
            double width = 0;
            double heigth = 0;
            Vector3d alignVector = Vector3d.Unset;
            int alignmentInt = 0;

            double Dx = 0;
            double Dy = 0;

            double offsetStart = 0;
            double offsetEnd = 0;

            if (!DA.GetData(0, ref line)) return;
            if (!DA.GetData(1, ref width)) return;
            if (!DA.GetData(2, ref heigth)) return;
            // A missing align vector ends the solve with no outputs set.
            if (!DA.GetData(3, ref alignVector)) return;
            DA.GetData(4, ref alignmentInt);
            DA.GetData(5, ref Dx);
            DA.GetData(6, ref Dy);
            DA.GetData(7, ref offsetStart);
            DA.GetData(8, ref offsetEnd);


            Vector3d x = line.Direction.Normalized();
            Vector3d y = alignVector;
            Vector3d z = ExtensionsVector3d.Cross(x, y);
            // The Cross result, not the align vector, is passed as the plane's second direction.
            // Rhino's Plane constructor keeps x as the X axis and makes Y perpendicular to it from
            // z.
            Plane plane = new Plane(line.From, x, z);

            // The integer is cast as is, with no range check.
            Alignment alignment = (Alignment)alignmentInt;
            (Interval widthInterval, Interval heigthInterval) = GeometricExtensions.GetSizesWithAlignment(width, heigth, alignment);

            // The offsets lengthen the box past each end of the line. S = 0.5 and E = 0 on a line
            // of length 4 give [-0.5, 4].
            Interval xDomain = new Interval(-offsetStart, (line.Length + offsetEnd));
            // Width is mirrored onto the negative plane Y side, with its ends swapped to keep the
            // interval increasing. Dx shifts it along Y, and Dy on the next line shifts height
            // along Z.
            Interval yDomain = new Interval(-widthInterval.T1 + Dx, -widthInterval.T0 + Dx);
            Interval zDomain = new Interval(heigthInterval.T0 + Dy, heigthInterval.T1 + Dy);

            Box beam = new Box(plane, xDomain, yDomain, zDomain);

            var lineDirection = line.Direction.Normalized();
            // This is half the box length including offsets. In the example it is 2.25, and the
            // center lies 1.75 from line.From, so the center line runs from -0.5 to 4.
            var factor = (beam.X.Length / 2);
            var beamCenter = beam.Center;
            Point3d point1 = beamCenter + factor * -lineDirection;
            Point3d point2 = beamCenter + factor * lineDirection;

            Line centerLine = new Line(point1, point2);
            // The section plane's normal follows the beam axis, and its origin is the center
            // line's start.
            Plane planeByMidPoint = new Plane(point1, plane.YAxis, plane.ZAxis);

            DA.SetData(0, beam);
            DA.SetData(1, centerLine);
            DA.SetData(2, planeByMidPoint);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.BeamWithAlignVector.ToBitmap();
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("0d230f2f-666f-4e19-bf24-00b6c7d3e9db"); }
        }
    }
}

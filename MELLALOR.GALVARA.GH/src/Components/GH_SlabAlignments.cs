/*
 * Outputs the integer value of each slab alignment, so that other components can be fed a named
 * alignment instead of a bare number; it takes no inputs.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;
using MELLALOR.GALVARA.Utility;

namespace MELLALOR.GALVARA.GH.Components
{
    public class GH_SlabAlignments : GH_Component
    {
        public GH_SlabAlignments() : base("SlabAlignments", "SAs", "Slab cross section alignments", "MELLALOR", "Bim") { }

        /// <summary>
        /// Enum.GetValues returns the values sorted by value, and this array fixes the order of
        /// both the registered outputs and the data set on them.
        /// </summary>
        public static readonly SlabAlignment[] Alignments = Enum.GetValues(typeof(SlabAlignment)).Cast<SlabAlignment>().ToArray();

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            for(int i = 0; i < Alignments.Length; i++)
            {
                SlabAlignment alignment = Alignments[i];
                pManager.AddIntegerParameter("Alignment: " + alignment.ToString(), alignment.ToString(), "Returns alignment integer value.", GH_ParamAccess.item);
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            for (int i = 0; i < Alignments.Length; i++)
            {
                SlabAlignment alignment = Alignments[i];
                // Output index i matches the i-th registered parameter because both loops walk the
                // same array.
                DA.SetData(i, (int)alignment);
            }
        }

        protected override Bitmap Icon => Resources.SlabAligment.ToBitmap();

        public override Guid ComponentGuid => new Guid("0d950f2f-666f-4f19-bf26-00a4c7d3a9db");
    }
}

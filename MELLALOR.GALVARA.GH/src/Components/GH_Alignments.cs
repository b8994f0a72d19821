using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using System.Linq;
using MELLALOR.GALVARA.Utility;

namespace MELLALOR.GALVARA.GH.Components
{

    public class GH_Alignments : GH_Component
    {


        /// <summary>
        /// Taken from the enum once, so output order and count always follow the declaration order
        /// of Alignment.
        /// </summary>
        public static readonly Alignment[] Alignments = Enum.GetValues(typeof(Alignment))
                                                            .Cast<Alignment>()
                                                            .ToArray();
        public GH_Alignments()
            : base("Alignments", "As",
              "Cross section Alignments",
              "MELLALOR", "Bim")
        {
        }
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }
        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // One integer output is made per enum member. Adding or reordering members changes
            // output indices and breaks wires in saved documents.
            for (int i = 0; i < Alignments.Length; i++)
            {
                Alignment alignment = Alignments[i];
                pManager.AddIntegerParameter("Alignment: " + alignment,
                                             alignment.ToString(),
                                             "Returns alignment integer value.",
                                             GH_ParamAccess.item);
            }
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            for (int i = 0; i < Alignments.Length; i++)
            {
                Alignment alignment = Alignments[i];
                // Output index i matches Alignments[i], because both loops run over the same
                // array.
                DA.SetData(i, (int)alignment);
            }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Resources.Alignment.ToBitmap();
            }
        }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Saved documents find this component by this ID.
            get { return new Guid("0d230f2f-666f-4f19-bf24-00a4c7d3a9db"); }
        }
    }
}

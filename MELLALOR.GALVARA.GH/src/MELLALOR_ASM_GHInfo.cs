using Grasshopper.Kernel;
using System;
using System.Drawing;

namespace MELLALOR.GALVARA.GH
{
    /// <summary>
    /// Assembly metadata that Grasshopper reads when it loads the plug-in.
    /// </summary>
    public class MELLALOR_ASM_GHInfo : GH_AssemblyInfo
    {
        public override string Name
        {
            get
            {
                return "MELLALOR-GALVARA";
            }
        }
        public override Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GHA library.
                return Resources.MellalorAsm;
            }
        }
        public override string Description
        {
            get
            {
                //Return a short string describing the purpose of this GHA library.
                return "Help library for algorithm-assisted modeling course at Northfield College";
            }
        }
        /// <summary>
        /// The library identity. Changing it makes saved documents treat this plug-in as a
        /// different library.
        /// </summary>
        public override Guid Id
        {
            get
            {
                return new Guid("20D9ED71-8A30-41CA-9588-9C3169F9548B");
            }
        }

        public override string AuthorName
        {
            get
            {
                //Return a string identifying you or your company.
                return "Jordan Smith";
            }
        }
        public override string AuthorContact
        {
            get
            {
                //Return a string representing your preferred contact details.
                return "jordan.smith@college.example, jordan.smith@consulting.example";
            }
        }
    }
}
